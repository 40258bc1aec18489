/*
 * Pairs a folder name with a parent string; both are settable and start as null.
 */
namespace QuadeRio
{

 public   class FolderInfoClass
    {
        public FolderInfoClass() { }

        public string FolderName { get; set; }

        public string Parent { get; set; }
    }

}
