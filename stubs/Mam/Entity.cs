// Stand-in for the media-asset server's shared library: the entities that cross remoting by value.
using System;
using System.Collections.Generic;

namespace Mam.Entity
{
    [Serializable]
    public class Material
    {
        public int Id { get; set; }
        public int ParentMatId { get; set; }
        public string Name { get; set; }
        public MaterialType Type { get; set; }
        public MaterialState State { get; set; }
        public int FolderId { get; set; }
        public string SourceFile { get; set; }
        public bool HasSource { get; set; }
    }

    [Serializable]
    public class MamUser
    {
        public MamUser()
        {
            RoleIdList = new List<int>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public List<int> RoleIdList { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class MamRole
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class VSNetCatalog
    {
        public int MatId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
