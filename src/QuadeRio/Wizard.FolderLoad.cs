/*
 * Builds the results grid and the folder tree for a PST-browsing wizard, and reacts when a tree
 * node is selected. MakeTreeViewMenu walks a PST folder hierarchy recursively, adding one labelled
 * node per folder through AddNode and passing the parent's name down in the shared
 * parentFolderName field. LoadSelectedFolder turns the selected node's ancestry into a directory
 * path. It then picks a grid layout by the path's ending and starts ReloadTree on a new background
 * thread. ApplyLicense feeds an Aspose.Email license held in the string table to the library.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;
namespace QuadeRio {
	public partial class Wizard : Form {
		/// <summary>
		/// Adds each of the twelve columns only when no column of that name exists, so repeated
		/// calls never duplicate one. Widths are then set by position 0 to 4, so they land on
		/// whatever columns occupy those slots. Any exception is swallowed, which can leave only
		/// some columns added.
		/// </summary>
		public void MakeContactDatatable() {
			try {
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(300))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(300),
					                        EmbeddedResources.StringTable.DecryptString(300));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(331))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(331),
					                        EmbeddedResources.StringTable.DecryptString(331));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(365)))
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(365), EmbeddedResources.StringTable.DecryptString(365));
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(350))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(350),
					                        EmbeddedResources.StringTable.DecryptString(350));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(376))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(376),
					                        EmbeddedResources.StringTable.DecryptString(376));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(393))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(393),
					                        EmbeddedResources.StringTable.DecryptString(393));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(422))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(422),
					                        EmbeddedResources.StringTable.DecryptString(422));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(453))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(453),
					                        EmbeddedResources.StringTable.DecryptString(453));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(484))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(484),
					                        EmbeddedResources.StringTable.DecryptString(484));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(507))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(507),
					                        EmbeddedResources.StringTable.DecryptString(507));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(534))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(534),
					                        EmbeddedResources.StringTable.DecryptString(534));
				}
				if (!resultsGrid.Columns.Contains(EmbeddedResources.StringTable.DecryptString(561))) {
					resultsGrid.Columns.Add(EmbeddedResources.StringTable.DecryptString(561),
					                        EmbeddedResources.StringTable.DecryptString(561));
				}
				resultsGrid.Columns[0].Width = 50;
				resultsGrid.Columns[1].Width = 260;
				resultsGrid.Columns[2].Width = 200;
				resultsGrid.Columns[3].Width = 260;
				resultsGrid.Columns[4].Width = 260;
			}
			catch {
			}
		}
		/// <summary>
		/// Called recursively, once per folder, with the tree collection that receives the folder's
		/// node.
		/// </summary>
		public void MakeTreeViewMenu(FolderInfo folderInfo, PersonalStorage pst, TreeNodeCollection node, int nodepos) {
			int y = 0;
			// Counts the existing children of node by indexing until the indexer throws; nodepos
			// ends as the last valid index. With none, y - 1 gives -1 and the later node[nodepos]
			// throws.
			while (y <= node.Count) {
				try {
					string s = node[y].Text;
					y++;
				}
				catch {
					nodepos = y - 1;
					y = 100;
				}
			}
			// The shared parentFolderName is read before anything changes it. Recursion overwrites
			// it, so each sibling sees whatever the previous sibling's subtree left, which is
			// empty after a leaf.
			string firstNode = parentFolderName;
			TreeNodeCollection nodes = node[nodepos].Nodes;
			object[] param;
			// A folder with an empty display name gets a fixed label instead. Either way, the
			// label joins a name, a separator, the item count and a trailing string. For example,
			// a folder holding 12 items shows its name, the separator, 12 and the suffix.
			if (folderInfo.DisplayName.Length == 0) {
				param = new object[] {EmbeddedResources.StringTable.DecryptString(8286), EmbeddedResources.StringTable.DecryptString(8280), folderInfo.ContentCount, EmbeddedResources.StringTable.DecryptString(8283)};
			}
			else {
				param = new object[] {folderInfo.DisplayName, EmbeddedResources.StringTable.DecryptString(8280), folderInfo.ContentCount, EmbeddedResources.StringTable.DecryptString(8283)};
			}
			AddNode(firstNode, nodes, string.Concat(param), folderInfo);
			// A leaf folder clears the shared name and ends the recursion here.
			if (!folderInfo.HasSubFolders) {
				parentFolderName = string.Empty;
				return;
			}
			parentFolderName = folderInfo.DisplayName;
			// One particular display name is not passed on as a parent name.
			if (parentFolderName == EmbeddedResources.StringTable.DecryptString(8295)) parentFolderName = string.Empty;
			// Each subfolder recurses into the collection this folder's node was handed to AddNode
			// with.
			foreach (FolderInfo fi in folderInfo.GetSubFolders()) {
				MakeTreeViewMenu(fi, pst, node[nodepos].Nodes, nodepos);
			}
		}
		/// <summary>
		/// Decrypts the license text, encodes it as UTF-8 bytes and hands it to Aspose as a stream.
		/// </summary>
		private void ApplyLicense() {
			string licenseXml = EmbeddedResources.StringTable.DecryptString(8342);
			byte[] bytes = Encoding.UTF8.GetBytes(licenseXml);
			MemoryStream stream = new MemoryStream(bytes);
			Aspose.Email.License license = new Aspose.Email.License();
			license.SetLicense(stream);
		}
		private void LoadSelectedFolder() {
			string fileName;
			int i;
			string path;
			string paths;
			string filepath;
			try {
				// Nothing happens until currentPath has been set to a non-empty value.
				if (currentPath != string.Empty) {
					TreeNode current;
					nodePathParts.Clear();
					// Names are collected from the selected node up to the root, so the list ends
					// with the root.
					nodePathParts.Add(treeViewLeftMenu.SelectedNode.Name);
					current = treeViewLeftMenu.SelectedNode.Parent;
					while (current != null) {
						nodePathParts.Add(current.Name);
						current = current.Parent;
					}
					path = string.Empty;
					// Walks the list backwards, so the path is built root first. For a selected
					// node B under root A, the parts are [B, A] and the result is A, the
					// separator, then B. After each part, a fixed suffix is appended when only the
					// suffixed directory exists, and the separator is placed between parts but not
					// after the last one.
					for (i = nodePathParts.Count - 1; i >= 0; i--) {
						fileName = nodePathParts[i];
						path += fileName;
						if (!Directory.Exists(path)) {
							paths = path + EmbeddedResources.StringTable.DecryptString(667);
							if (Directory.Exists(paths)) path += EmbeddedResources.StringTable.DecryptString(667);
						}
						if (i != 0) path += EmbeddedResources.StringTable.DecryptString(10426);
					}
					// Unless bypassFolderCheck is set, a path that neither exists nor ends with a
					// given suffix is ignored. A path containing either of two named
					// subdirectories clears the grid's columns and stops there.
					if (!bypassFolderCheck) {
						if (!Directory.Exists(path))
							if (!path.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(77))) return;
						filepath = path + EmbeddedResources.StringTable.DecryptString(10426) + EmbeddedResources.StringTable.DecryptString(10429);
						paths = path + EmbeddedResources.StringTable.DecryptString(10426) + EmbeddedResources.StringTable.DecryptString(10448);
						if (Directory.Exists(filepath) || Directory.Exists(paths)) {
							resultsGrid.Columns.Clear();
							return;
						}
					}
					currentPath = path;
					path = path.Replace(currentPath, string.Empty);
					resultsGrid.Columns.Clear();
					foreach (DataGridViewRow row in resultsGrid.Rows) {
						resultsGrid.Rows.RemoveAt(0);
					}
					// The path is lowercased before the suffix tests, so a suffix can only match
					// when its decrypted text is lowercase. Three cases show the calendar, six
					// build the contact columns, and anything else shows inbox data.
					if (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5561))) ShowCalendar();
					else if (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5603))) ShowCalendar();
					else if (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5651)) ||
					         currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5678))) ShowCalendar();
					else if (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5736)) ||
					         (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5763)) ||
					          (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5792)) ||
					           (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5841)) ||
					            (currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5892)) ||
					             currentPath.ToLower().EndsWith(EmbeddedResources.StringTable.DecryptString(5921))))))) MakeContactDatatable();
					else ShowInboxData();
					// The loading indicator is shown and ReloadTree runs on a new thread, which
					// replaces the previous loadThread reference. Any exception in this method is
					// swallowed silently.
					loadingButton.Visible = true;
					loadThread = new Thread(ReloadTree);
					loadThread.Start();
				}
				else return;
			}
			catch {
			}
		}
	}
}
