/*
 * Drives the wizard's user actions, from choosing a source folder to opening the main control
 * dialog. BrowseFolder fills the tree and clears bypassFolderCheck. Check changes are copied down
 * to child nodes, and OpenMainControl turns the checked nodes into a path list through
 * CollectCheckedPaths before passing it to frmMainControl. loadThread is shared state: it is
 * suspended while a modal message is up, resumed afterwards, and aborted by StopScanning. Three
 * methods set up the results grid columns, and ResizeControls widens or narrows the layout against
 * stored original sizes.
 */
using EmbeddedResources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace QuadeRio
{
	public partial class Wizard : Form
	{
		private void ResetLabel(ref Label lbl)
		{
		}

		/// <summary>
		/// Each column is added only when its name is missing, so repeated calls add no duplicates.
		/// Widths are set by position 0 to 2, so they land on whatever columns already sit first.
		/// Any exception is swallowed.
		/// </summary>
		public void ShowCalendar()
		{
			try
			{
				if (!resultsGrid.Columns.Contains(StringTable.Get(300)))
				{
					resultsGrid.Columns.Add(StringTable.Get(300), StringTable.Get(300));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(307)))
				{
					resultsGrid.Columns.Add(StringTable.Get(307), StringTable.Get(307));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(316)))
				{
					resultsGrid.Columns.Add(StringTable.Get(316), StringTable.Get(316));
				}
				resultsGrid.Columns[0].Width = 50;
				resultsGrid.Columns[1].Width = 200;
				resultsGrid.Columns[2].Width = 1400;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same pattern as ShowCalendar, with entry 587 first and widths 120, 85 and 1000.
		/// </summary>
		public void ShowInboxData()
		{
			try
			{
				if (!resultsGrid.Columns.Contains(StringTable.Get(587)))
				{
					resultsGrid.Columns.Add(StringTable.Get(587), StringTable.Get(587));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(300)))
				{
					resultsGrid.Columns.Add(StringTable.Get(300), StringTable.Get(300));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(316)))
				{
					resultsGrid.Columns.Add(StringTable.Get(316), StringTable.Get(316));
				}
				resultsGrid.Columns[0].Width = 120;
				resultsGrid.Columns[1].Width = 85;
				resultsGrid.Columns[2].Width = 1000;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shares entries 300 and 316 with ShowCalendar and swaps the middle column for entry 646,
		/// keeping the same widths.
		/// </summary>
		public void ShowTasks()
		{
			try
			{
				if (!resultsGrid.Columns.Contains(StringTable.Get(300)))
				{
					resultsGrid.Columns.Add(StringTable.Get(300), StringTable.Get(300));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(646)))
				{
					resultsGrid.Columns.Add(StringTable.Get(646), StringTable.Get(646));
				}
				if (!resultsGrid.Columns.Contains(StringTable.Get(316)))
				{
					resultsGrid.Columns.Add(StringTable.Get(316), StringTable.Get(316));
				}
				resultsGrid.Columns[0].Width = 50;
				resultsGrid.Columns[1].Width = 200;
				resultsGrid.Columns[2].Width = 1400;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sizes follow the stored originals plus the width change. For example, formWidth 800 and
		/// Width 950 give difference 150, so every listed control grows by 150 and the address box
		/// moves 150 to the right. A negative difference shrinks them, and an equal width restores
		/// the originals.
		/// </summary>
		private void ResizeControls(object sender, EventArgs e)
		{
			if (this.Width != this.formWidth)
			{
				int difference = this.Width - this.formWidth;
				this.resultsGrid.Width = this.gridWidth + difference;
				this.rightPanel.Width = this.originalSidePanelWidth + difference;
				this.previewBrowser.Width = this.browserWidth + difference;
				this.itemList.Width = this.listBoxWidth + difference;
				this.contentPanel.Width = this.leftPanelWidth + difference;
				this.mainTabs.Width = this.originalTabWidth + difference;
				this.addressTextBox.Location = new Point(this.originalTextBoxX + difference, this.addressTextBox.Location.Y);
				return;
			}
			this.resultsGrid.Width = this.gridWidth;
			this.rightPanel.Width = this.originalSidePanelWidth;
			this.previewBrowser.Width = this.browserWidth;
			this.itemList.Width = this.listBoxWidth;
			this.contentPanel.Width = this.leftPanelWidth;
			this.mainTabs.Width = this.originalTabWidth;
			this.addressTextBox.Location = new Point(this.originalTextBoxX, this.addressTextBox.Location.Y);
		}

		/// <summary>
		/// Walks the tree depth first. The recursive call runs for every node, checked or not, so
		/// checked descendants of unchecked parents are still collected.
		/// </summary>
		private List<string> CollectCheckedPaths(TreeNodeCollection nodes)
		{
			List<string> paths = new List<string>();
			if (nodes != null)
			{
				foreach (TreeNode current in nodes)
				{
					if (current.Checked)
					{
						FileAttributes fileAttribute = FileAttributes.Normal;
						string fullPath = "";
						if (!this.bypassFolderCheck)
						{
							// nodePathParts is a field reused for each node, so it is cleared to
							// keep an earlier node's names out of this path. Names are gathered
							// from the leaf up to the root.
							this.nodePathParts.Clear();
							this.nodePathParts.Add(current.Name);
							for (TreeNode parent = current.Parent; parent != null; parent = parent.Parent)
							{
								this.nodePathParts.Add(parent.Name);
							}
							fullPath = string.Empty;
							// Joins the parts root first. Parts [leaf, mid, root] give root,
							// separator, mid, separator, leaf. At each level the entry 667 suffix
							// is appended only when the bare path is missing and the suffixed one
							// exists.
							for (int j = this.nodePathParts.Count - 1; j >= 0; j--)
							{
								fullPath = string.Concat(fullPath, this.nodePathParts[j]);
								if (!Directory.Exists(fullPath) && Directory.Exists(string.Concat(fullPath, StringTable.Get(667))))
								{
									fullPath = string.Concat(fullPath, StringTable.Get(667));
								}
								if (j != 0)
								{
									fullPath = string.Concat(fullPath, StringTable.Get(10426));
								}
							}
							// Attributes are read only for an existing path; otherwise they stay
							// Normal and the directory test below fails unless searchParent is
							// set.
							if (Directory.Exists(fullPath))
							{
								fileAttribute = File.GetAttributes(fullPath);
							}
						}
						else
						{
							fileAttribute = File.GetAttributes(current.FullPath);
							fullPath = current.FullPath;
						}
						if (!this.bypassFolderCheck)
						{
							bool searchParent = false;
							// A path ending in either suffix is processed even when it is not an
							// existing directory, and it also gets a second pass over its parent
							// folder.
							if (fullPath.ToLower().EndsWith(StringTable.Get(77)) || fullPath.ToLower().EndsWith(StringTable.Get(5533)))
							{
								searchParent = true;
							}
							if ((Directory.Exists(fullPath) || searchParent) && ((fileAttribute & FileAttributes.Directory) == FileAttributes.Directory || searchParent))
							{
								// Paths ending in any of these suffix groups are added whole,
								// without listing their files.
								if (fullPath.ToLower().EndsWith(StringTable.Get(5736)) || fullPath.ToLower().EndsWith(StringTable.Get(5763)) || fullPath.ToLower().EndsWith(StringTable.Get(5792)) || fullPath.ToLower().EndsWith(StringTable.Get(5841)) || fullPath.ToLower().EndsWith(StringTable.Get(5892)) || fullPath.ToLower().EndsWith(StringTable.Get(5921)))
								{
									paths.Add(fullPath);
								}
								else if (fullPath.ToLower().EndsWith(StringTable.Get(5651)) || fullPath.ToLower().EndsWith(StringTable.Get(5678)))
								{
									paths.Add(fullPath);
								}
								else if (fullPath.ToLower().EndsWith(StringTable.Get(5603)) || fullPath.ToLower().EndsWith(StringTable.Get(5561)))
								{
									paths.Add(fullPath);
								}
								else
								{
									// Pass 0 scans fullPath itself. Pass 1, present only with
									// searchParent, scans the text before the last backslash.
									int passes = 1;
									if (searchParent)
									{
										passes = 2;
									}
									for (int pass = 0; pass < passes; pass++)
									{
										string searchFolder = fullPath;
										if (pass == 1)
										{
											int slash = searchFolder.LastIndexOf('\\');
											if (slash != -1)
											{
												searchFolder = searchFolder.Substring(0, slash);
											}
										}
										bool mailFound = false;
										string[] files = new string[this.Controls.Count];
										if (Directory.Exists(searchFolder))
										{
											// Lists top-level files only, matched by pattern entry
											// 6024, and normalises slashes to backslashes.
											files = Array.ConvertAll(Directory.GetFiles(searchFolder, StringTable.Get(6024), SearchOption.TopDirectoryOnly), p => p.Replace('/', '\\'));
										}
										for (int i = 0; i < files.Length; i++)
										{
											try
											{
												// When blFullTrialSaving is false and demoMode is
												// true, only indexes 0 to 24 are examined in each
												// pass.
												if (!this.blFullTrialSaving && this.demoMode && i >= 25)
												{
													break;
												}
												string file = files[i];
												if (file.ToLower().EndsWith(StringTable.Get(5554)))
												{
													mailFound = true;
													// On pass 0, searchFolder equals fullPath. The file
													// is added only when neither companion subfolder
													// exists.
													if (pass != 1)
													{
														string searchSubfolder = string.Concat(searchFolder, StringTable.Get(10426), StringTable.Get(10429));
														string nodeSubfolder = string.Concat(fullPath, StringTable.Get(10426), StringTable.Get(10448));
														if (!Directory.Exists(searchSubfolder) && !Directory.Exists(nodeSubfolder))
														{
															paths.Add(file);
														}
													}
													else
													{
														// Replace rewrites every occurrence of searchFolder
														// in the file path, inserting the entry 11196 suffix
														// after the folder.
														string suffixedFolder = string.Concat(searchFolder, StringTable.Get(11196));
														file = file.Replace(searchFolder, suffixedFolder);
														paths.Add(file);
													}
												}
											}
											catch
											{
											}
										}
										// A checked folder with no matching file still yields one
										// entry, built from the folder and entry 11219. The
										// searchParent case is excluded.
										if (!mailFound && !searchParent)
										{
											paths.Add(string.Concat(searchFolder, StringTable.Get(10426), StringTable.Get(11219)));
										}
									}
								}
							}
						}
						else if ((fileAttribute & FileAttributes.Directory) != FileAttributes.Directory)
						{
							paths.Add(fullPath);
						}
					}
					paths.AddRange(this.CollectCheckedPaths(current.Nodes));
				}
			}
			return paths;
		}

		/// <summary>
		/// Nodes without children are ignored. Both branches copy the parent's Checked value to its
		/// direct children. Setting a child's Checked raises the tree's check event again, so when
		/// this handler is attached the state cascades level by level.
		/// </summary>
		private void OnTreeNodeChecked(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Nodes.Count != 0)
			{
				if (!e.Node.Checked)
				{
					this.SyncChildNodes(e.Node);
				}
				else
				{
					this.CheckChildNodes(e.Node);
				}
			}
		}

		private void CheckChildNodes(TreeNode treeNode)
		{
			foreach (TreeNode node in treeNode.Nodes)
			{
				node.Checked = treeNode.Checked;
			}
		}

		private void SyncChildNodes(TreeNode treeNode)
		{
			foreach (TreeNode node in treeNode.Nodes)
			{
				node.Checked = treeNode.Checked;
			}
		}

		/// <summary>
		/// Order matters: pending lists are cleared, the loader is aborted and given a second, then
		/// LoadSelectedFolder runs. The inner catch lets the reload run even if the abort throws,
		/// for example when loadThread is null.
		/// </summary>
		private void StopScanning(object sender, TreeViewEventArgs e)
		{
			try
			{
				try
				{
					this.populateSelectedNodeName(null, -2);
					this.filePaths.Clear();
					this.pendingNodeIndexes.Clear();
					this.loadThread.Abort();
					Thread.Sleep(1000);
				}
				catch
				{
				}
				this.LoadSelectedFolder();
			}
			catch
			{
			}
		}

		private void OnWizardShown(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Only Yes sets fullTrialSavingChosen, and any other answer clears it. The thread is
		/// checked again before resuming because it may have ended meanwhile.
		/// </summary>
		private void AskFullTrialSaving(object sender, EventArgs e)
		{
			if (this.loadThread != null && this.loadThread.IsAlive)
			{
				// A running loader thread is paused while the modal question is shown, then
				// resumed; a finished one is left alone.
				this.loadThread.Suspend();
			}
			DialogResult dialogResult = MessageBox.Show(StringTable.Get(11238), this.messageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dialogResult == DialogResult.Yes)
			{
				this.fullTrialSavingChosen = true;
			}
			else
			{
				this.fullTrialSavingChosen = false;
			}
			if (this.loadThread != null && this.loadThread.IsAlive)
			{
				this.loadThread.Resume();
			}
		}

		private void OnPanelPaint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// The guards run in order: empty tree, loader still running, no collected paths. Each
		/// shows a message and returns. While the loader runs, its message is shown with the thread
		/// suspended.
		/// </summary>
		private void OpenMainControl(object sender, EventArgs e)
		{
			if (this.treeViewLeftMenu.Nodes.Count == 0)
			{
				MessageBox.Show(StringTable.Get(11301), this.messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (this.loadThread != null && this.loadThread.IsAlive)
			{
				this.loadThread.Suspend();
				MessageBox.Show(StringTable.Get(11338), this.messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.loadThread.Resume();
				return;
			}
			List<string> paths = this.CollectCheckedPaths(this.treeViewLeftMenu.Nodes);
			if (paths.Count == 0)
			{
				MessageBox.Show(StringTable.Get(11522), this.messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// iTotalNodes counts every node in every subtree, because GetNodeCount is called with
			// true.
			frmMainControl dialog = new frmMainControl()
			{
				iTotalNodes = this.treeViewLeftMenu.GetNodeCount(true),
				WizardForm = this,
				strSourceDirectory = this.sourceDirectory,
				ListSelectedPath = paths,
				blDemo = this.demoMode,
				strApplicationTitle = this.applicationTitle,
				strMessageBoxCaption = this.messageBoxCaption
			};
			// The same paths are handed over twice, once as ListSelectedPath and once copied into
			// srcMboxFiles.
			for (int i = 0; i < paths.Count; i++)
			{
				dialog.srcMboxFiles.Add(paths[i]);
			}
			dialog.ShowDialog();
		}

		private void OnEmptyClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Blocks the UI thread until the launched process exits, and only then calls
		/// CheckRegistration.
		/// </summary>
		private void LaunchHelp(object sender, EventArgs e)
		{
			if (File.Exists(StringTable.Get(11760)))
			{
				Process process = Process.Start(StringTable.Get(11760), this.launchArguments);
				process.WaitForExit();
				bool flag = this.CheckRegistration();
			}
		}

		/// <summary>
		/// folderInfos is cleared even when the dialog is cancelled. Accepting resets
		/// bypassFolderCheck, so CollectCheckedPaths assembles node paths itself.
		/// </summary>
		private void BrowseFolder(object sender, EventArgs e)
		{
			try
			{
				this.folderInfos.Clear();
				if (this.folderDialog.ShowDialog() == DialogResult.OK)
				{
					this.bypassFolderCheck = false;
					this.sourceDirectory = this.folderDialog.SelectedPath.Replace('/', '\\');
					this.logoPicture.Visible = false;
					this.treeViewLeftMenu.Nodes.Clear();
					// The root node uses the chosen path as both key and text, so node names
					// joined by CollectCheckedPaths start from it.
					TreeNode rootNode = this.treeViewLeftMenu.Nodes.Add(this.sourceDirectory, this.sourceDirectory, 0, 0);
					this.AddDirectoryNodes(this.sourceDirectory, rootNode);
					// currentPath becomes the first child's full path, or the root when there are
					// no children. treeReady is set either way. Exceptions are swallowed, so a
					// failure while adding nodes can leave a partial tree.
					if (rootNode.Nodes.Count > 0)
					{
						this.currentPath = rootNode.Nodes[0].FullPath;
						this.treeViewLeftMenu.ExpandAll();
						this.treeViewLeftMenu.SelectedNode = rootNode.Nodes[0];
						this.treeViewLeftMenu.Focus();
						this.treeReady = true;
					}
					else
					{
						this.currentPath = this.sourceDirectory;
						this.treeViewLeftMenu.ExpandAll();
						this.treeViewLeftMenu.Focus();
						this.treeReady = true;
					}
				}
			}
			catch
			{
			}
		}
	}
}
