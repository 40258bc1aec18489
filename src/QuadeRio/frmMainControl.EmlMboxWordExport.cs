/*
 * Four export routines of the main form share one pattern: for each path in srcMboxFiles they
 * rebuild, under the folder typed in OutputPathTextBox, the subfolders that the file sits in below
 * strSourceDirectory. Each then passes the file index, a numeric format code and that destination
 * to ReadFolderStructure. The two Word-format routines create and start officeConverter before the
 * loop and close it after, while the mbox routine disposes the shared mboxWriter when it is done
 * or fails. Each checks IsCancelled before every file, calls Memory_Collect, reports the outcome
 * in a topmost message box, adds a second message when blDemo is set, and opens the output folder
 * in Explorer.
 */
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


namespace QuadeRio
{
	public partial class frmMainControl : Form
	{
		/// <summary>
		/// Export with format code 7. If InitWord returns 4, the user is told Word is missing and
		/// the method returns before any file is touched. Any other result, or an exception while
		/// creating or starting the converter (these are swallowed), lets the loop run.
		/// </summary>
		void ExportMailToWordFormat7()
		{
			try
			{				
				try
				{
					officeConverter = new SautinSoft.UseOffice();
					officeConverter.Serial = "<USEOFFICE-SERIAL>";
				}
				catch { }

                try
				{
					if(officeConverter.InitWord() == 4)
					{						
						string strMessage = "Cannot run because Microsoft Word is not installed in your computer.";
						TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
						return;
					}
				}
				catch{}

				// The length of the source root is used to cut each file path down to its part
				// below the root; the +1 further down skips the separator that follows the root.
				int intSrcDirLength = this.strSourceDirectory.Length;

				for(int i=0;i<this.srcMboxFiles.Count;i++)
				{
					// Cancellation is seen only between files: the file being converted finishes,
					// the rest are skipped, and the closing message switches to the stopped text.
					if(IsCancelled == true)
					{
						break;
					}

					string strDestinationDirectory = string.Empty;
					string sDirName=string.Empty;
					// The root of the output tree is the output folder plus the last segment of
					// the source directory. For example, source C:\Mail\ExportFiles with output
					// D:\Out gives D:\Out\ExportFiles, which the test below shortens to
					// D:\Out\Export. A source path with no backslash uses the output folder
					// itself.
					int position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						sDirName=strSourceDirectory.Substring(position+1);
						strDestinationDirectory = sDirName;
						try
						{
							strDestinationDirectory = this.OutputPathTextBox.Text+"\\"+strDestinationDirectory;
							if(strDestinationDirectory.Length>5)
							{
								// The same "Files" ending test is applied to the destination root.
								// Only that trailing "Files" is cut off.
								string strTemp=strDestinationDirectory.Substring(strDestinationDirectory.Length-5,5);
								if(strTemp=="Files")
									strDestinationDirectory=strDestinationDirectory.Substring(0,strDestinationDirectory.Length-5);
							}
							// Errors while creating the root are ignored and the path is still
							// used; Directory.CreateDirectory in the loop below also creates any
							// missing parent folders.
							if(!Directory.Exists(strDestinationDirectory))
							{
								Directory.CreateDirectory(strDestinationDirectory);
							}
						}
						catch
						{

						}

					}
					else
					{
						strDestinationDirectory = OutputPathTextBox.Text;
					}
					

					//copy directory structure for each found mbox file

					string strInnerDirectoryStructure=string.Empty;
					try
					{
						// Takes the file path relative to the source root. For example,
						// C:\Mail\ExportFiles\Work\Inbox.mbox with that root gives
						// Work\Inbox.mbox. A path with fewer characters than the root length plus
						// one throws, and the catch leaves the relative path empty.
						strInnerDirectoryStructure = srcMboxFiles[i].ToString().Substring(intSrcDirLength+1);						
						// Only a path longer than five characters is checked for a trailing
						// "Files", and only that trailing one is cut off.
						if(strInnerDirectoryStructure.Length>5)
						{
							string strTemp=strInnerDirectoryStructure.Substring(strInnerDirectoryStructure.Length-5,5);
							if(strTemp=="Files")
								strInnerDirectoryStructure=strInnerDirectoryStructure.Substring(0,strInnerDirectoryStructure.Length-5);
						}
					}
					catch
					{
						strInnerDirectoryStructure=string.Empty;
					}

					// position is recomputed from the source root only to gate the loop. If the
					// root has no backslash, no subfolders are mirrored and the destination stays
					// the output folder. Otherwise the loop runs until the relative path has no
					// separator left.
					position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						while(position != -1)
						{
							// Each pass peels the first segment off the relative path, appends it
							// to the destination and creates that folder if it is missing. For
							// Work\2019\Inbox.mbox the passes add Work and then 2019, which leaves
							// Inbox.mbox.
							position = strInnerDirectoryStructure.IndexOf('\\');					
							if(position != -1)
							{
								string sDestDir=strInnerDirectoryStructure.Substring(0,position);
								if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
								{ 
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									Directory.CreateDirectory(strDestinationDirectory);
								}
								else
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
								
								// Removing the segment together with its separator is what moves
								// the loop forward; without it, IndexOf would find the same
								// separator on every pass.
								strInnerDirectoryStructure=strInnerDirectoryStructure.Remove(0,position+1);
							}
							else
							{
								// The last segment, the file name, is dropped unless it ends,
								// compared in lower case, in one of the listed endings. In that
								// case it becomes a folder of its own. So Inbox.mbox leaves the
								// destination at ...\Work\2019, while Store.OST adds a
								// ...\Store.OST folder.
								if ( !( (strInnerDirectoryStructure.ToLower().EndsWith(".ost")==true)||//.ost
									(strInnerDirectoryStructure.ToLower().EndsWith(".ostx")==true)||//.ostx
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost1")==true)||//.ost1
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost2")==true)||//.ost2
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost3")==true)||//.ost3
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost4")==true)||//.ost4
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost6")==true)||//.ost6
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost7")==true)||//.ost7
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost8")==true)||//.ost8
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost9")==true) ) )//.ost9
									break;
								else
								{
									string sDestDir=strInnerDirectoryStructure;
									if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
									{ 
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
										Directory.CreateDirectory(strDestinationDirectory);
									}
									else
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									break;
								}
							}
						}

					}


					// **************************** conversion start
					ReadFolderStructure(i, 7, null, strDestinationDirectory, srcMboxFiles[i].ToString(), "");

				}
				// This point is reached after the last file or a cancel. Each file has by then
				// gone through ReadFolderStructure with its index, format code 7, the mirrored
				// destination and its full source path. Word is closed once for the whole run, and
				// any failure to close it is ignored.
				try
				{
					officeConverter.CloseWord();	
				}
				catch{}
				string msg;
				// The result text names the output folder, trimmed for display.
				if(IsCancelled == true)
                    msg="The process has been stopped. You can find MIME mbox files in: ";
				else
					msg = "Conversion is over. You can find MIME mbox files in: ";

				msg = msg + "\n" + OutputPathTextBox.Text.Trim();
				// The untrimmed text is kept for the Explorer check, while FullFileName below is
				// given the trimmed text.
				string m=OutputPathTextBox.Text;
				// Memory is collected after all conversion work and before the blocking message
				// boxes.
				Memory_Collect();
                TopMostMessageBox.Show(msg, strMessageBoxCaption); 
				// When blDemo is set, a second message follows; which text it shows depends on
				// WizardForm.blFullTrialSaving.
				if(blDemo==true)
				{
					if (this.WizardForm.blFullTrialSaving==true)
						msg = "DEMO VERSION is over. This version has saving limitation for 25 messages per folder. Please purchase our SOFTWARE to unlock this limitation.";
					else
						msg = "DEMO VERSION is over. Please purchase our SOFTWARE.";
					TopMostMessageBox.Show(msg, strMessageBoxCaption);
				}
				// Explorer is started only if the output folder exists. The following start of
				// FullFileName's result has its exceptions ignored.
				if(Directory.Exists(m))
				{
					Process.Start("explorer.exe",m);
				}
				try
				{
					System.Diagnostics.Process.Start(FullFileName(OutputPathTextBox.Text.Trim()));
				}
				catch{}
				
			}
			catch(System.Exception ex)
			{
				// Any other exception ends the whole export with only its message shown, including
				// one from the mirroring loop or from ReadFolderStructure. Files after the failing
				// one are not processed.
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Matches ExportMailToWordFormat7 line for line, except that ReadFolderStructure receives
		/// format code 8.
		/// </summary>
		void ExportMailToWordFormat8()
		{
			try
			{				
				try
				{
					officeConverter = new SautinSoft.UseOffice();
					officeConverter.Serial = "<USEOFFICE-SERIAL>";
				}
				catch { }

                try
				{
					if(officeConverter.InitWord() == 4)
					{						
						string strMessage = "Cannot run because Microsoft Word is not installed in your computer.";
						TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
						return;
					}
			}
				catch{}

				// The same root length drives the relative-path cut as in format 7.
				int intSrcDirLength = this.strSourceDirectory.Length;

				for(int i=0;i<this.srcMboxFiles.Count;i++)
				{
					if(IsCancelled == true)
					{
						break;
					}
			
					string strDestinationDirectory = string.Empty;
					string sDirName=string.Empty;
					int position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						sDirName=strSourceDirectory.Substring(position+1);
						strDestinationDirectory = sDirName;
						try
						{
							strDestinationDirectory = this.OutputPathTextBox.Text+"\\"+strDestinationDirectory;
							if(strDestinationDirectory.Length>5)
							{
								string strTemp=strDestinationDirectory.Substring(strDestinationDirectory.Length-5,5);
								if(strTemp=="Files")
									strDestinationDirectory=strDestinationDirectory.Substring(0,strDestinationDirectory.Length-5);
							}
							if(!Directory.Exists(strDestinationDirectory))
							{
								Directory.CreateDirectory(strDestinationDirectory);
							}
						}
						catch
						{
			
						}
			
					}
					else
					{
						strDestinationDirectory = OutputPathTextBox.Text;
					}
					
			
					//copy directory structure for each found mbox file
			
					string strInnerDirectoryStructure=string.Empty;
					try
					{
						// The relative path is cut and trimmed of a trailing Files exactly as in
						// format 7, so both Word formats produce the same folder tree.
						strInnerDirectoryStructure = srcMboxFiles[i].ToString().Substring(intSrcDirLength+1);						
						if(strInnerDirectoryStructure.Length>5)
						{
							string strTemp=strInnerDirectoryStructure.Substring(strInnerDirectoryStructure.Length-5,5);
							if(strTemp=="Files")
								strInnerDirectoryStructure=strInnerDirectoryStructure.Substring(0,strInnerDirectoryStructure.Length-5);
						}
					}
					catch
					{
						strInnerDirectoryStructure=string.Empty;
					}
			
					position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						while(position != -1)
						{
							position = strInnerDirectoryStructure.IndexOf('\\');					
							if(position != -1)
							{
								string sDestDir=strInnerDirectoryStructure.Substring(0,position);
								if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
								{ 
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									Directory.CreateDirectory(strDestinationDirectory);
								}
								else
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
								
								strInnerDirectoryStructure=strInnerDirectoryStructure.Remove(0,position+1);
							}
							else
							{
								if ( !( (strInnerDirectoryStructure.ToLower().EndsWith(".ost")==true)||//.ost
									(strInnerDirectoryStructure.ToLower().EndsWith(".ostx")==true)||//.ostx
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost1")==true)||//.ost1
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost2")==true)||//.ost2
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost3")==true)||//.ost3
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost4")==true)||//.ost4
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost6")==true)||//.ost6
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost7")==true)||//.ost7
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost8")==true)||//.ost8
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost9")==true) ) )//.ost9
									break;
								else
								{
									string sDestDir=strInnerDirectoryStructure;
									if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
									{ 
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
										Directory.CreateDirectory(strDestinationDirectory);
									}
									else
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									break;
								}
							}
						}
			
					}
			
			
					// **************************** conversion start
					ReadFolderStructure(i, 8, null, strDestinationDirectory, srcMboxFiles[i].ToString(), "");
			
				}
				// Word is closed once after all files, as in format 7, with failures ignored.
				try
				{
					officeConverter.CloseWord();	
				}
				catch{}
				string msg;
				if(IsCancelled == true)
                    msg="The process has been stopped. You can find MIME mbox files in: ";
				else
					msg = "Conversion is over. You can find MIME mbox files in: ";
			
				msg = msg + "\n" + OutputPathTextBox.Text.Trim();
				string m=OutputPathTextBox.Text;
				Memory_Collect();
                TopMostMessageBox.Show(msg, strMessageBoxCaption); 
				if(blDemo==true)
				{
					if (this.WizardForm.blFullTrialSaving==true)
						msg = "DEMO VERSION is over. This version has saving limitation for 25 messages per folder. Please purchase our SOFTWARE to unlock this limitation.";
					else
						msg = "DEMO VERSION is over. Please purchase our SOFTWARE.";
					TopMostMessageBox.Show(msg, strMessageBoxCaption); 
				}
				if(Directory.Exists(m))
				{
					Process.Start("explorer.exe",m);
				}
				try
				{
					System.Diagnostics.Process.Start(FullFileName(OutputPathTextBox.Text.Trim()));
				}
				catch{}
				
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Export with format code 4, with no converter to start. Unlike the Word routines, the
		/// root folder keeps a trailing Files in its name; only the relative path has it cut. The
		/// mboxWriter field is disposed and cleared both after the loop and in the catch, so it is
		/// released whether the run ends normally, by cancel or by an exception.
		/// </summary>
		void ExportMailToMboxFormat4()
		{
			try
			{
				int intSrcDirLength = this.strSourceDirectory.Length;

				for(int i=0;i<this.srcMboxFiles.Count;i++)
				{
					if(IsCancelled == true)
					{
						break;
					}

					string strDestinationDirectory = string.Empty;
					string sDirName=string.Empty;
					int position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						sDirName=strSourceDirectory.Substring(position+1);
						strDestinationDirectory = sDirName;
						try
						{
							// The root is the output folder plus the last segment of the source
							// root, unchanged; for example, D:\Out\ExportFiles stays as it is.
							strDestinationDirectory = this.OutputPathTextBox.Text+"\\"+strDestinationDirectory;
							if(!Directory.Exists(strDestinationDirectory))
							{
								Directory.CreateDirectory(strDestinationDirectory);
							}
						}
						catch
						{

						}

					}
					else
					{
						strDestinationDirectory = OutputPathTextBox.Text;
					}
					

					//copy directory structure for each found mbox file

					string strInnerDirectoryStructure=string.Empty;
					try
					{
						// With root C:\Mail and file C:\Mail\Work\ArchiveFiles, this gives
						// Work\ArchiveFiles, which the check below shortens to Work\Archive.
						strInnerDirectoryStructure = srcMboxFiles[i].ToString().Substring(intSrcDirLength+1);						
						if(strInnerDirectoryStructure.Length>5)
						{
							string strTemp = strInnerDirectoryStructure.Substring(strInnerDirectoryStructure.Length - 5, 5);
							if (strTemp == "Files")
								strInnerDirectoryStructure = strInnerDirectoryStructure.Substring(0, strInnerDirectoryStructure.Length - 5);
						}
					}
					catch
					{
						strInnerDirectoryStructure=string.Empty;
					}

					position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						while(position != -1)
						{
							// Same segment-by-segment mirroring as in the Word routines: each
							// folder above the file name is created under the destination in
							// order.
							position = strInnerDirectoryStructure.IndexOf('\\');					
							if(position != -1)
							{
								string sDestDir=strInnerDirectoryStructure.Substring(0,position);
								if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
								{ 
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									System.IO.Directory.CreateDirectory(strDestinationDirectory);

								}
								else
									strDestinationDirectory = strDestinationDirectory + "\\" + sDestDir;
								strInnerDirectoryStructure = strInnerDirectoryStructure.Remove(0, position+1);
							}
							else
							{
								if ( !( (strInnerDirectoryStructure.ToLower().EndsWith(".ost")==true)||//.ost
									(strInnerDirectoryStructure.ToLower().EndsWith(".ostx")==true)||//.ostx
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost1")==true)||//.ost1
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost2")==true)||//.ost2
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost3")==true)||//.ost3
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost4")==true)||//.ost4
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost6")==true)||//.ost6
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost7")==true)||//.ost7
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost8")==true)||//.ost8
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost9")==true) ) )//.ost9
									break;
								else
								{
									string sDestDir=strInnerDirectoryStructure;
									if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
									{ 
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
										Directory.CreateDirectory(strDestinationDirectory);
									}
									else
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									break;
								}
							}
						}

					}


					// **************************** conversion start
					ReadFolderStructure(i, 4, null, strDestinationDirectory, srcMboxFiles[i].ToString(), "");

				}
				// Disposing and clearing the field after the last file means a later export begins
				// with mboxWriter null.
				if(mboxWriter != null)
				{
					mboxWriter.Dispose();
					mboxWriter = null;
				}
				string msg;
				if(IsCancelled == true)
                    msg="The process has been stopped. You can find MIME mbox files in: ";
				else
					msg = "Conversion is over. You can find MIME mbox files in: ";

				// The same closing sequence as the Word routines follows, without any converter to
				// close.
				msg = msg + "\n" + OutputPathTextBox.Text.Trim();
				string m=OutputPathTextBox.Text;
				Memory_Collect();
                TopMostMessageBox.Show(msg, strMessageBoxCaption); 
				if(blDemo==true)
				{
					if (this.WizardForm.blFullTrialSaving==true)
						msg = "DEMO VERSION is over. This version has saving limitation for 25 messages per folder. Please purchase our SOFTWARE to unlock this limitation.";
					else
						msg = "DEMO VERSION is over. Please purchase our SOFTWARE.";
					TopMostMessageBox.Show(msg, strMessageBoxCaption);
				}
				// Without braces, only the Explorer start depends on the existence check; the
				// FullFileName start below always runs and its exceptions are ignored.
				if(Directory.Exists(m))
					Process.Start("explorer.exe",m);
				
				try
				{
					System.Diagnostics.Process.Start(FullFileName(OutputPathTextBox.Text.Trim()));
				}
				catch{}
				
			}
			catch(System.Exception ex)
			{
				// The writer is released on failure too, before the error text is shown.
				if(mboxWriter != null)
				{
					mboxWriter.Dispose();
					mboxWriter = null;
				}
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Export with format code 3. It follows the same steps as the mbox routine, including the
		/// untouched root name, but has no writer or converter to release.
		/// </summary>
		void ExportMailToFolderFormat3()
		{
			try
			{
				int intSrcDirLength = this.strSourceDirectory.Length;

				for(int i=0;i<this.srcMboxFiles.Count;i++)
				{
					if(IsCancelled == true)
					{
						break;
					}

					string strDestinationDirectory = string.Empty;
					string sDirName=string.Empty;
					int position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						sDirName=strSourceDirectory.Substring(position+1);
						strDestinationDirectory = sDirName;
						try
						{
							// The root is the output folder plus the last segment of the source
							// root, without the Files trimming that the Word routines apply.
							strDestinationDirectory = this.OutputPathTextBox.Text+"\\"+strDestinationDirectory;
							if(!Directory.Exists(strDestinationDirectory))
							{
								Directory.CreateDirectory(strDestinationDirectory);
							}
						}
						catch
						{

						}

					}
					else
					{
						strDestinationDirectory = OutputPathTextBox.Text;
					}
					

					//copy directory structure for each found mbox file

					string strInnerDirectoryStructure=string.Empty;
					try
					{
						// The relative path loses its trailing "Files".
						// A failure to cut it leaves it empty, so the output goes into the root.
						strInnerDirectoryStructure = srcMboxFiles[i].ToString().Substring(intSrcDirLength+1);						
						if(strInnerDirectoryStructure.Length>5)
						{
							string strTemp = strInnerDirectoryStructure.Substring(strInnerDirectoryStructure.Length - 5, 5);
							if (strTemp == "Files")
								strInnerDirectoryStructure = strInnerDirectoryStructure.Substring(0, strInnerDirectoryStructure.Length - 5);
						}
					}
					catch
					{
						strInnerDirectoryStructure=string.Empty;
					}

					position = strSourceDirectory.LastIndexOf('\\');
					if(position != -1)
					{
						while(position != -1)
						{
							// Each separator found adds one folder level to the destination; the
							// final segment becomes a folder only when it has one of the listed
							// endings.
							position = strInnerDirectoryStructure.IndexOf('\\');					
							if(position != -1)
							{
								string sDestDir=strInnerDirectoryStructure.Substring(0,position);
								if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
								{ 
									strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									Directory.CreateDirectory(strDestinationDirectory);

								}
								else
									strDestinationDirectory = strDestinationDirectory + "\\" + sDestDir;
								strInnerDirectoryStructure = strInnerDirectoryStructure.Remove(0, position+1);
							}
							else
							{
								if ( !( (strInnerDirectoryStructure.ToLower().EndsWith(".ost")==true)||//.ost
									(strInnerDirectoryStructure.ToLower().EndsWith(".ostx")==true)||//.ostx
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost1")==true)||//.ost1
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost2")==true)||//.ost2
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost3")==true)||//.ost3
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost4")==true)||//.ost4
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost6")==true)||//.ost6
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost7")==true)||//.ost7
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost8")==true)||//.ost8
									(strInnerDirectoryStructure.ToLower().EndsWith(".ost9")==true) ) )//.ost9
									break;
								else
								{
									string sDestDir=strInnerDirectoryStructure;
									if (!Directory.Exists(strDestinationDirectory+"\\"+sDestDir))
									{ 
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
										Directory.CreateDirectory(strDestinationDirectory);
									}
									else
										strDestinationDirectory = strDestinationDirectory+"\\"+sDestDir;
									break;
								}
							}
						}

					}


					// **************************** conversion start
					ReadFolderStructure(i, 3, null, strDestinationDirectory,srcMboxFiles[i].ToString(), "");

				}
				// Messages, memory collection and the Explorer launch follow the same order as in
				// the other three routines.
				string msg;
				if(IsCancelled == true)
                    msg="The process has been stopped. You can find MIME mbox files in: ";
				else
					msg = "Conversion is over. You can find MIME mbox files in: ";

				msg = msg + "\n" + OutputPathTextBox.Text.Trim();
				string m=OutputPathTextBox.Text;
				Memory_Collect();
                TopMostMessageBox.Show(msg, strMessageBoxCaption); 
				if(blDemo==true)
				{
					if (this.WizardForm.blFullTrialSaving==true)
						msg = "DEMO VERSION is over. This version has saving limitation for 25 messages per folder. Please purchase our SOFTWARE to unlock this limitation.";
					else
						msg = "DEMO VERSION is over. Please purchase our SOFTWARE.";
					TopMostMessageBox.Show(msg, strMessageBoxCaption);
				}
				if(Directory.Exists(m))
				{
					Process.Start("explorer.exe",m);
				}
				
				try
				{
					System.Diagnostics.Process.Start(FullFileName(OutputPathTextBox.Text.Trim()));
				}
				catch{}
				
			}
			catch(System.Exception ex)
			{
				// An exception ends the export with its message; nothing here needs releasing
				// first.
				MessageBox.Show(ex.Message);
			}
		}

	}

}
