// Stand-in for the media-asset server's database: the users, roles, materials and catalogues read from data/mam.xml.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Mam;
using Mam.Entity;

namespace MamServerHost
{
    [XmlRoot("MamData")]
    public class ServerData
    {
        [XmlArrayItem("User")]
        public List<MamUser> Users = new List<MamUser>();

        [XmlArrayItem("Role")]
        public List<MamRole> Roles = new List<MamRole>();

        [XmlArrayItem("Material")]
        public List<MaterialRow> Materials = new List<MaterialRow>();

        [XmlArrayItem("Catalog")]
        public List<VSNetCatalog> Catalogs = new List<VSNetCatalog>();

        [XmlIgnore]
        public string Folder;

        public static ServerData Load(string folder)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(folder, "mam.xml")))
            {
                ServerData data = (ServerData)new XmlSerializer(typeof(ServerData)).Deserialize(stream);
                data.Folder = folder;
                return data;
            }
        }

        public MaterialRow FindMaterial(int id)
        {
            return Materials.Find(m => m.Id == id);
        }

        // The full path of the file a material serves, or null when it serves none.
        public string FilePathOf(MaterialRow row)
        {
            return string.IsNullOrEmpty(row.File) ? null : Path.Combine(Folder, row.File);
        }
    }

    // One material; File (relative to the data folder) stays on the server.
    public class MaterialRow
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int ParentId;
        [XmlAttribute] public string Name;
        [XmlAttribute] public MaterialType Type;
        [XmlAttribute] public MaterialState State;
        [XmlAttribute] public int FolderId;
        [XmlAttribute] public string SourceFile;
        [XmlAttribute] public bool HasSource;
        [XmlAttribute] public string File;

        public Material ToMaterial()
        {
            return new Material
            {
                Id = Id,
                ParentMatId = ParentId,
                Name = Name,
                Type = Type,
                State = State,
                FolderId = FolderId,
                SourceFile = SourceFile,
                HasSource = HasSource
            };
        }
    }
}
