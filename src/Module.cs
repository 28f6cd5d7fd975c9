using Microsoft.Practices.CompositeUI;

using MamClient2.Infrastructure.Interface;
using Microsoft.Practices.ObjectBuilder;
using Mam;
using MamClient2.DownloadStation.Properties;
namespace MamClient2.DownloadStation
{
    /// <summary>
    /// This class represents the one and only CAB Module that this assembly contains.
    /// 上传播器模块
    /// </summary>
    public class Module : ModuleInit
    {
    	private WorkItem _rootWorkItem;

    	[InjectionConstructor]
		public Module([ServiceDependency] WorkItem rootWorkItem)
		{
			this._rootWorkItem = rootWorkItem;
		}
        /// <summary>
        /// Here, additional loading code can be placed that should be run when the module loads.
        /// </summary>
        /// <remarks>
        /// Replaces the module initialization logic contained in the ModuleInit method.
        /// </remarks>
        public override void Load()
        {
        	// The rights check comes after base.Load, and returning early means no controller or
        	// views are created for users without the DownloadStation right.
        	base.Load();
			// The service must be registered on the root work item, otherwise uc is null and the
			// Can call throws.
			IUserCanDoWhatService uc = this._rootWorkItem.Services.Get<IUserCanDoWhatService>();
			if(!uc.Can(UserRights.DownloadStation))
				return;
        	ControlledWorkItem<ModuleController> controlledWorkItem = _rootWorkItem.WorkItems.AddNew<ControlledWorkItem<ModuleController>>();
			controlledWorkItem.Controller.Run();
        }
    }
}
