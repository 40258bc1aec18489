/*
 * Gathers compile-time string constants for the export. Because they are const, their values are
 * copied into the calling code when it is built, so a change here takes effect only in code that
 * is rebuilt.
 */
namespace QuadeRio
{
    /// <summary>
    /// Fixed values of the storage-file export: path markers, folder names matched against the
    /// lowercased ends of source folders, container classes and the messages shown at the end.
    /// </summary>
    static class ResourceGlobal
    {
        /// <summary>
        /// The C# escape makes this a single backslash character.
        /// </summary>
        public const string strBackSlash = "\\";
        /// <summary>
        /// Starts with a backslash, so it can be appended to a path without adding another
        /// separator.
        /// </summary>
        public const string strTMPPath = "\\Local Folders";
        public const string strTMPFolderExtension = ".sbd";
        public const string strTMPExtension = ".work";
        public const string strPSTExtensionDot = ".pst";
        public const string strSplitMBOXPath = " - ";
        public const string strTMPMBOXFiles = "Mail Files";

        /// <summary>
        /// Several spellings of one kind of folder are kept as separate constants: two for inbox,
        /// two for drafts, two for trash, six for junk and two for calendar.
        /// </summary>
        public const string strTMPInbox = "inbox";
        public const string strTMPInbox2 = "incoming";
        public const string strTMPSent = "sent";
        public const string strTMPDraft = "draft";
        public const string strTMPDraft2 = "drafts";
        public const string strTMPTrash = "trash";
        public const string strTMPTrash2 = "deleted items";
        public const string strTMPOutbox = "outbox";
        public const string strTMPJunkFolders = "junk";
        public const string strTMPJunkFolders2 = "junk e-mail";
        public const string strTMPJunk3 = "spam";
        public const string strTMPJunk4 = "bulk mail";
        public const string strTMPJunk5 = "junk mail";
        public const string strTMPJunk6 = "unwanted";
        public const string strTMPCalendar = "calendar";
        public const string strTMPCalendar2 = "agenda";

        /// <summary>
        /// Container class values for mail, contacts, tasks, sticky notes and appointments.
        /// </summary>
        public const string strTMPFolderClassMail = "IPF.Note";
        public const string strTMPFolderClassContacts = "IPF.Contact";
        public const string strTMPFolderClassVtask = "IPF.Task";
        public const string strTMPFolderClassTaskNote = "IPF.StickyNote";
        public const string strTMPFolderClassAppointment = "IPF.Appointment";

        public const string strConvSuccessfullyMsg = "Conversion completed successfully.";
        public const string strConvPartiallyMsg = "Conversion was stopped or some items failed; the items converted so far are kept.";
        /// <summary>
        /// The two leading newlines put the saved path in its own paragraph below the result
        /// message.
        /// </summary>
        public const string strSavedMessage = "\n\nSaved to: ";
        public const string strPSTMessage = " (one storage file per mailbox)";
        /// <summary>
        /// The 25 and the five match the per-folder message cap and the folder cap applied in
        /// ReadFolderStructure.
        /// </summary>
        public const string strInfoText1 = "Demo version: at most 25 messages of each folder were saved. Please purchase the full version to save every message.";
        public const string strInfoText2 = "Demo version: at most five folders were saved. Please purchase the full version to save every folder.";
    }
}
