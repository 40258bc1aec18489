// Stand-in for Aspose.Email (not served by any registry): Outlook's storage file. No served
// package writes a real .pst, so this one writes a plain XML file instead:
//   <PersonalStorage displayName="...">
//     <Folder name="" class="" kind="">                 (the root folder)
//       <Folder name="Inbox" class="IPF.Note" kind="Inbox">
//         <Message subject="..." from="...">the message as MIME text</Message>
// Folders nest as they do in the store. The file is written when the storage is created and
// again when it is disposed. Only the members that QuadeRio calls are here.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Aspose.Email.Outlook;

namespace Aspose.Email.Outlook.Pst
{
    public enum FileFormatVersion { Unicode }

    public enum StandardIpmFolder { Inbox, DeletedItems, SentItems, Notes, Tasks, Contacts, Drafts, Outbox }

    public class StoreInfo
    {
        public string DisplayName { get; private set; }

        public void ChangeDisplayName(string name)
        {
            DisplayName = name;
        }
    }

    public class FolderInfo
    {
        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        private readonly List<MapiMessage> messages = new List<MapiMessage>();

        internal FolderInfo(string name, string containerClass, StandardIpmFolder? kind)
        {
            DisplayName = name;
            ContainerClass = containerClass;
            Kind = kind;
        }

        public string DisplayName { get; private set; }

        public string ContainerClass { get; private set; }

        internal StandardIpmFolder? Kind { get; private set; }

        public int ContentCount
        {
            get { return messages.Count; }
        }

        public bool HasSubFolders
        {
            get { return subFolders.Count > 0; }
        }

        public List<FolderInfo> GetSubFolders()
        {
            return new List<FolderInfo>(subFolders);
        }

        public FolderInfo GetSubFolder(string name, bool ignoreCase)
        {
            return subFolders.Find(f => string.Equals(f.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            return Add(new FolderInfo(name, containerClass, null));
        }

        internal FolderInfo Add(FolderInfo folder)
        {
            subFolders.Add(folder);
            return folder;
        }

        public void AddMessage(MapiMessage message)
        {
            messages.Add(message);
        }

        internal IEnumerable<FolderInfo> SelfAndDescendants()
        {
            yield return this;
            foreach (FolderInfo sub in subFolders)
                foreach (FolderInfo folder in sub.SelfAndDescendants())
                    yield return folder;
        }

        internal XElement ToXml()
        {
            XElement element = new XElement("Folder", new XAttribute("name", DisplayName), new XAttribute("class", ContainerClass), new XAttribute("kind", Kind.HasValue ? Kind.ToString() : ""));
            foreach (MapiMessage message in messages)
                element.Add(new XElement("Message", new XAttribute("subject", message.Subject ?? ""), new XAttribute("from", Convert.ToString(message.Mail.From)), message.Mail.Mime.ToString()));
            foreach (FolderInfo sub in subFolders)
                element.Add(sub.ToXml());
            return element;
        }
    }

    public class PersonalStorage : IDisposable
    {
        private readonly string path;

        private PersonalStorage(string path)
        {
            this.path = path;
            Store = new StoreInfo();
            RootFolder = new FolderInfo("", "", null);
        }

        public StoreInfo Store { get; private set; }

        public FolderInfo RootFolder { get; private set; }

        /// <summary>
        /// The version argument is ignored here, and the file is always the XML layout, whereas
        /// Aspose.Email writes a binary PST in the requested format.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            PersonalStorage storage = new PersonalStorage(path);
            storage.Save();
            return storage;
        }

        /// <summary>Adds a folder of a standard kind below the root; each kind exists once.</summary>
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder kind)
        {
            foreach (FolderInfo folder in RootFolder.SelfAndDescendants())
                if (folder.Kind == kind)
                    throw new InvalidOperationException("The storage already holds a " + kind + " folder.");
            string containerClass = kind == StandardIpmFolder.Notes ? "IPF.StickyNote" : kind == StandardIpmFolder.Tasks ? "IPF.Task" : kind == StandardIpmFolder.Contacts ? "IPF.Contact" : "IPF.Note";
            return RootFolder.Add(new FolderInfo(name, containerClass, kind));
        }

        public FolderInfo GetPredefinedFolder(StandardIpmFolder kind)
        {
            foreach (FolderInfo folder in RootFolder.SelfAndDescendants())
                if (folder.Kind == kind)
                    return folder;
            return CreatePredefinedFolder(kind.ToString(), kind);
        }

        private void Save()
        {
            new XElement("PersonalStorage", new XAttribute("displayName", Store.DisplayName ?? ""), RootFolder.ToXml()).Save(path);
        }

        public void Dispose()
        {
            Save();
        }
    }
}
