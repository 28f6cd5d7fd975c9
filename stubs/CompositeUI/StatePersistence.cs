// Stand-in for the framework's state persistence: a work item's State kept in a file per ID.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Microsoft.Practices.CompositeUI.Services
{
    public interface IStatePersistenceService
    {
        bool Contains(string id);
        void Save(State state);
        State Load(string id);
    }

    public class FileStatePersistenceService : IStatePersistenceService
    {
        private readonly string _folder;

        public FileStatePersistenceService(string folder)
        {
            _folder = folder;
        }

        public bool Contains(string id)
        {
            return File.Exists(PathOf(id));
        }

        public void Save(State state)
        {
            Directory.CreateDirectory(_folder);
            using (FileStream stream = File.Create(PathOf(state.ID)))
            {
                new BinaryFormatter().Serialize(stream, state);
            }
        }

        public State Load(string id)
        {
            using (FileStream stream = File.OpenRead(PathOf(id)))
            {
                return (State)new BinaryFormatter().Deserialize(stream);
            }
        }

        private string PathOf(string id)
        {
            return Path.Combine(_folder, id + ".state");
        }
    }
}
