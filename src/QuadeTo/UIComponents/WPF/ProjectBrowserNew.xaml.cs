/*
 * Lets the user pick an existing configuration file, or name a folder or file to save or create,
 * by browsing two linked WPF trees. Each time the control becomes visible it builds the left tree
 * (DriveTreeView): Libraries > Documents > My Documents / Public Documents, plus Computer with its
 * ready fixed and network drives. Selecting a node there fills the right tree (FolderTreeView)
 * with that folder's contents, and folders load their children lazily on first selection. Every
 * selection change rebuilds the breadcrumb text and FullyQualifiedPath from both selections. OK,
 * Enter or a double-click raises onOK or onNew with a path, and Cancel raises onCancel. Every such
 * exit calls CloseRequested, which empties both trees and sends the close notification that pairs
 * with the constructor's open notification.
 */
using SELTETIA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorraRel;

namespace QuadeTo.UIComponents.WPF
{
	/// <summary>
	/// Interaction logic for ProjectBrowserNew.xaml
	/// </summary>
	public partial class ProjectBrowserNew : UserControl
	{
		/// <summary>
		/// Callback signature for onOK and onNew. onOK gets a selected file path or a computed save
		/// path; onNew gets the folder path for a new project.
		/// </summary>
		public delegate void OKDelegate(ProjectBrowserNew Sender, string ProjectName);
		public event OKDelegate onOK;
		public event OKDelegate onNew;
		public delegate void CancelDelegate(ProjectBrowserNew Sender);
		public event CancelDelegate onCancel;

		/// <summary>
		/// The mode fixed at construction decides the title text, which buttons are enabled, and
		/// whether files are listed under project folders. Save and Create list folders only.
		/// </summary>
		public enum BrowserMode { Open,Save,SaveNew,Create,SaveConfig}

		/// <summary>
		/// Flat record of one tree node used by the search. PopulateDictionary fills one per node;
		/// Node points back at the live TreeViewItem so matches can be highlighted and selected.
		/// </summary>
		public class TreeStructNew
		{
			private int _Number;
			public int Number
			{
				get { return _Number; }
				set { _Number = value; }
			}

			private string _Name;
			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}
			private string _TheText;
			public string TheText
			{
				get { return _TheText; }
				set { _TheText = value; }
			}

			private string _theIdent;

			public string TheIdent
			{
				get { return _theIdent; }
				set { _theIdent = value; }
			}

			private string _PanelName;

			public string PanelName
			{
				get { return _PanelName; }
				set { _PanelName = value; }
			}
			private TreeViewItem _Node;

			public TreeViewItem Node
			{
				get { return _Node; }
				set { _Node = value; }
			}

			/// <summary>
			/// Name is not set here and stays null until RecursiveBuildDictionary copies the item's
			/// Name into it.
			/// </summary>
			public TreeStructNew()
			{
				Number = 0;
				TheText = "";
				TheIdent = "";
				PanelName = "";
				Node = null;
			}
		}

		/// <summary>
		/// Set from the configuration's FilePath in the constructor. Tree builders test it with
		/// string Contains to decide which nodes to pre-expand and pre-select. Because this is a
		/// substring test, a folder whose full path is any prefix of StartFilePath also counts as a
		/// match. DriveTreeView_PreviewMouseDown clears it.
		/// </summary>
		public string StartFilePath
		{
			get { return _StartFilePath; }
			set { _StartFilePath = value; }
		}

		/// <summary>
		/// Rewritten by SetCombinedName on every selection change, so it always follows the current
		/// breadcrumb rather than any value a caller set.
		/// </summary>
		public string FullyQualifiedPath
		{
			get { return _FullyQualifiedPath; }
			set { _FullyQualifiedPath = value; }
		}

        /// <summary>
        /// Filled by OKButton_Click, the double-click handlers or the save dialog just before onOK
        /// is raised or the browser closes.
        /// </summary>
        public string ProjectName
        {
            get { return _ProjectName; }
        }

		/// <summary>
		/// Copied from StartFilePath each time the control becomes visible. It is the starting
		/// folder for the Browse dialogs, which use "." when it is empty.
		/// </summary>
		public string FilePath
		{
			get { return _FilePath; }
			set { _FilePath = value; }
		}

        public string FileName
        {
            get { return _FileName; }
        }
		private readonly string _FileName = "";
		private string _FilePath = "";
		private string _ProjectName = "";
		private readonly string _currentProject = "";
		private string _StartFilePath = "";
		private string _FullyQualifiedPath = "";

		/// <summary>
		/// Keyed by each node's Name ("Node_" plus a counter). PopulateDictionary rebuilds the
		/// folder-tree pair after each change, and the list holds the same records in Values order
		/// for searching.
		/// </summary>
		private readonly Dictionary<string, TreeStructNew> DriveTreeDictionary = new Dictionary<string, TreeStructNew>();
		private readonly Dictionary<string, TreeStructNew> FolderTreeDictionary = new Dictionary<string, TreeStructNew>();

		private readonly List<TreeStructNew> DriveTreeList = new List<TreeStructNew>();
		private readonly List<TreeStructNew> FolderTreeList = new List<TreeStructNew>();

		/// <summary>
		/// Matches from the most recent DoSearchTree call. It is cleared at the start of every
		/// search.
		/// </summary>
		private readonly List<TreeStructNew> SearchList = new List<TreeStructNew>();


		private readonly Configuration TargetConfiguration;
		/// <summary>
		/// Index of the next match after the one DoSearchTree selected, clamped to the last valid
		/// index.
		/// </summary>
		private int current_search_node = 0;
		private readonly BrowserMode Mode = BrowserMode.Open;

		/// <summary>
		/// Counter appended to "Node_" for every item created, so each Name in a tree is distinct.
		/// The search dictionary keys depend on this. The counter is never reset, so numbers keep
		/// rising across rebuilds.
		/// </summary>
		public int node_number = 0;

		/// <summary>
		/// Initial sort settings are read from static values on Form1, and the sort handlers write
		/// back to them, so the next browser opens with the same order.
		/// </summary>
		TELLERA_UI_BrowserHeader.Direction sortdirection = Form1.SortDirection;
		private readonly TELLERA_UI_BrowserHeader.SortType sorttype = Form1.SortType;
		/// <summary>
		/// Whether CombinedName currently shows the full path (true) or the breadcrumb (false).
		/// CombinedName_PreviewMouseDown flips it.
		/// </summary>
		private bool toggle_combinedname = false;

		/// <summary>
		/// Mode defaults to Open. The drive tree is not built here: that happens in
		/// ProjectBrowserNew_IsVisibleChanged when the control is shown.
		/// </summary>
		public ProjectBrowserNew(Configuration TargetConfiguration, string CurrentProject, BrowserMode mode = BrowserMode.Open)
		{
			
			InitializeComponent();

			// An empty current project name is replaced with the literal "New Project" before it
			// is stored.
			if (CurrentProject == "")
			{
				CurrentProject = "New Project";
			}

			this.StartFilePath = TargetConfiguration.FilePath;			
			this.TargetConfiguration = TargetConfiguration;
			this._currentProject = CurrentProject;

			// Title resources hold several lines separated by '|'. Each piece becomes one line of
			// TitleBox.
			char[] BreakString = { '|' };
			string[] Lines = null;
			Mode = mode;

			CancelButton.Visibility = Visibility.Visible;
			OkButton.Visibility = Visibility.Visible;
			FindButton.Visibility = Visibility.Hidden;
			BrowseButton.Visibility = Visibility.Hidden;

			FindButton.Content = Properties.Resources.MessageBox_Find;
			OkButton.Content = Properties.Resources.MessageBox_Ok;
			CancelButton.Content = Properties.Resources.MessageBox_Cancel;
			BrowseButton.Content = Properties.Resources.MessageBox_Browse;

			BrowserHeader.SortByName += BrowserHeader_SortByName;
			BrowserHeader.SortByDate += BrowserHeader_SortByDate;
			BrowserHeader.OnWidthChanged += BrowserHeader_OnWidthChanged;

			HeaderBar.OnClose += HeaderBar_OnClose;

			// A mode outside the enum leaves Lines null, so TitleBox stays empty.
			switch (mode)
			{
				// OK starts disabled in Open mode. fi_node_Selected enables it once a file with
				// the configuration extension is selected.
				case BrowserMode.Open:
					Lines = Properties.Resources.LoadProjectSelect.Split(BreakString);
					OkButton.IsEnabled = false;
					break;
				case BrowserMode.Save:
					Lines = Properties.Resources.SaveProjectSelect.Split(BreakString);
					FindButton.IsEnabled = false;
					BrowseButton.IsEnabled = false;
					break;
				case BrowserMode.SaveNew:
					Lines = Properties.Resources.SaveProjectSelect.Split(BreakString);
					FindButton.IsEnabled = false;
					BrowseButton.IsEnabled = false;
					break;
				case BrowserMode.Create:
					Lines = Properties.Resources.CreateNewProject.Split(BreakString);

					// Called directly with a null event argument to toggle NewFolderBox. When the
					// box is shown, its focus handler is attached and NewProjectName receives
					// focus once the dispatcher is idle.
					NewButton_Click(this, null);
					FindButton.IsEnabled = false;
					BrowseButton.IsEnabled = false;
					break;
				case BrowserMode.SaveConfig:
					Lines = Properties.Resources.SaveConfigAs.Split(BreakString);
					// Shows the new-configuration box and pre-fills it with the current file name
					// without folder or extension, so "D:\Cfg\Plant.ext" becomes "Plant".
					NewConfig_Click(this, null);
					NewConfigName.Text = Path.GetFileNameWithoutExtension(TargetConfiguration.ConfigFilename);
					FindButton.IsEnabled=false;
					break;
				default: break;
			}

			// IsDefault lets the Enter key trigger OKButton_Click from anywhere in the window
			// while OK is enabled.
			OkButton.IsDefault = true;
			// The drive tree is rebuilt each time the control turns visible, not once.
			IsVisibleChanged += ProjectBrowserNew_IsVisibleChanged;
			
			// Removing the handlers before adding them guarantees each one is subscribed exactly
			// once. Removing a handler that was never added does nothing.
			FolderTreeView.SelectedItemChanged -= FolderTreeView_SelectedItemChanged;
			DriveTreeView.SelectedItemChanged -= DriveTreeView_SelectedItemChanged;

			FolderTreeView.SelectedItemChanged += FolderTreeView_SelectedItemChanged;
			DriveTreeView.SelectedItemChanged += DriveTreeView_SelectedItemChanged;
			
			TitleBox.Clear();

			// Every piece is followed by a newline, so "A|B" becomes "A", newline, "B", newline.
			if(Lines != null) 
			{
				for(int i=0; i<Lines.Count(); i++) 
				{
					TitleBox.Text += Lines[i] +Environment.NewLine;;
				}
			}

			// Paired with RequestCloseNotification(null) in CloseRequested, which every exit path
			// calls.
			TargetConfiguration.RequestOpenNotification(this);
		}

		

		/// <summary>
		/// Treats width as a percentage of the name column's starting width, so width 80 gives 325
		/// * 80 / 100 = 260. Only files exactly two levels down (top item &gt; folder &gt; file)
		/// are resized. Top-level files and deeper levels keep their width.
		/// </summary>
		private void BrowserHeader_OnWidthChanged(double width)
		{
			for (int i = 0; i < FolderTreeView.Items.Count; i++)
			{
				TreeViewItem item = FolderTreeView.Items[i] as TreeViewItem;

				for (int j = 0; j < item.Items.Count; j++)
				{
					FolderTreeViewItem folder = item.Items[j] as FolderTreeViewItem;

					// GetType equality rather than "is", so only exact FolderTreeViewItem
					// instances are walked and subclasses are skipped.
					if(folder != null && folder.GetType() == typeof(FolderTreeViewItem))
					{
						for (int k = 0; k < folder.Items.Count; k++)
						{
							FileTreeViewItem file = folder.Items[k] as FileTreeViewItem;

							if(file != null)
							{
								// Ths 325 is the starting width of the name column.

								file.NameWidth = (325 * width) / 100;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the direction both locally and in Form1's static settings. The items are
		/// re-sorted only when the folder-tree selection is exactly a FolderTreeViewItem whose
		/// children can be sorted.
		/// </summary>
		private void BrowserHeader_SortByDate(TELLERA_UI_BrowserHeader.Direction direction)
		{
			this.sortdirection = direction;

			Form1.SortDirection = direction;
			Form1.SortType = TELLERA_UI_BrowserHeader.SortType.ByDate;

			TreeViewItem Library =FolderTreeView.SelectedItem as TreeViewItem;

			if (Library != null && Library.GetType() == typeof(FolderTreeViewItem))
			{
				if (Library.HasItems)
				{
					if (Library.Items.CanSort)
					{
						// Clearing first leaves a single sort key. Otherwise the date key would be
						// added behind any earlier name key.
						Library.Items.SortDescriptions.Clear();
						Library.Items.SortDescriptions.Add(new SortDescription("AccessDate", sortdirection == TELLERA_UI_BrowserHeader.Direction.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending));
					}
				}

			}
		}

		/// <summary>
		/// Same flow as SortByDate, but the key is the child items' TheText property.
		/// </summary>
		private void BrowserHeader_SortByName(TELLERA_UI_BrowserHeader.Direction direction)
		{
			TreeViewItem Library = FolderTreeView.SelectedItem as TreeViewItem;

			Form1.SortDirection = direction;
			Form1.SortType = TELLERA_UI_BrowserHeader.SortType.ByName;

			this.sortdirection = direction;

			if (Library != null && Library.GetType() == typeof(FolderTreeViewItem))
			{
				if (Library.HasItems)
				{
					if (Library.Items.CanSort)
					{
						Library.Items.SortDescriptions.Clear();
						Library.Items.SortDescriptions.Add(new SortDescription("TheText", sortdirection == TELLERA_UI_BrowserHeader.Direction.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending));
					}
				}
			}
		}

		/// <summary>
		/// Runs whenever the left-tree selection changes, and rebuilds the right tree from scratch
		/// for that folder. The path comes from the item type. A plain header such as "Documents"
		/// yields its header text, which is not a directory, so the method returns with an empty
		/// right tree. A drive yields its root, such as "C:\". A folder yields its full path.
		/// </summary>
		private void DriveTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			DirectoryInfo[] Folders = null;
			FileInfo[] Files = null;

			TreeViewItem HeadNode = null;
			TreeViewItem FoundNode = null;

			string FullPath = "";

			// The right tree is cleared before any early return, so a selection that cannot be
			// resolved leaves it empty.
			if(FolderTreeView.HasItems)
				FolderTreeView.Items.Clear();

            if (DriveTreeView.SelectedItem == null)
            {
				SetCombinedName();
                return;
            }

            // An item type not matched here leaves FullPath as "". Directory.Exists("") is false,
            // so the method returns early.
            if (DriveTreeView.SelectedItem.GetType() == typeof(TreeViewItem))
			{
				FullPath = ((TreeViewItem)DriveTreeView.SelectedItem).Header.ToString();
			}
			else if (DriveTreeView.SelectedItem.GetType() == typeof(DriveTreeViewItem))
			{
				FullPath = ((DriveTreeViewItem)DriveTreeView.SelectedItem).TheDrive;
			}
			else if (DriveTreeView.SelectedItem.GetType() == typeof(FolderTreeViewItem))
			{
				FullPath = ((FolderTreeViewItem)DriveTreeView.SelectedItem).TheFolder;
			}

			if (FullPath != null)
			{
				if (!Directory.Exists(FullPath))
				{
					SetCombinedName();
                    return;
				}

				SetCombinedName();

				// The configuration extension is upper-cased and compared with FileInfo.Extension,
				// which includes the leading dot, also upper-cased. The match is therefore
				// case-insensitive.
				string ext = new FileType(FileTypes.Configurationdata).ExtensionLabel.ToUpper();

                UiServices.SetBusyState();

                // Branch A: the selected path lies under the personal documents folder's fixed
                // projects subfolder. Only a child literally named "Projects" (case-sensitive) is
                // used. It becomes one plain "Projects" head node with a child per project folder.
                if (FullPath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SmartCell Projects"))
				{
					DirectoryInfo theFolder = new DirectoryInfo(FullPath);

					Folders = theFolder.GetDirectories();

					foreach (DirectoryInfo folder in Folders)
					{
						if (folder.Name == "Projects")
						{
							// FullPath is extended in place. theFolder now points one level
							// deeper, and its subfolders are the project folders.
							FullPath += "\\Projects";

							theFolder = new DirectoryInfo(FullPath);

							DirectoryInfo[] theDocFolders = theFolder.GetDirectories();

							// Defensive clear, so only this head node remains in the right tree.
							if(FolderTreeView.HasItems)
								FolderTreeView.Items.Clear();

							HeadNode = new TreeViewItem()
							{
								FontSize=12,
								Header = "Projects",
								Name = "Node_"+node_number++
							};

							HeadNode.Selected += DriveSubHeadNode_Selected;
							HeadNode.Expanded += SubHeadNode_Expanded;
							HeadNode.Collapsed += SubHeadNode_Collapsed;

							foreach (DirectoryInfo docFolder in theDocFolders)
							{
								FolderTreeViewItem item = new FolderTreeViewItem()
								{
									FontSize = 12,
									TheText = docFolder.Name,
									Name = "Node_" + node_number++,
									TheFolder = docFolder.FullName,
								};

								item.Selected += DriveSubHeadNode_Selected;
								item.Expanded += di_node_Expanded;
								item.Collapsed += di_node_Collapsed;
								item.TheTree = FolderTreeView;

								FileInfo[] fileslist = docFolder.GetFiles();

								// Hidden and system files are dropped, and so is any file whose
								// extension differs from the configuration extension.
								FileInfo[] theFileFiles = fileslist.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                                        && (file.Attributes & FileAttributes.System) != FileAttributes.System 
                                        && file.Extension.ToUpper() == ext).ToArray();

								// Files are listed only in modes that pick or overwrite a file.
								// Save and Create show folders only.
								if (Mode == BrowserMode.Open || Mode == BrowserMode.SaveConfig || Mode == BrowserMode.SaveNew)
								{
									foreach (FileInfo file in theFileFiles)
									{
										FileTreeViewItem newitem = new FileTreeViewItem(0)
										{
											FontSize=12,
											Height = 22,
											TheFile = file,
											TheText = Path.GetFileNameWithoutExtension(file.Name),
											Name = "Node_" + node_number++,
											TheDate = file.LastWriteTime.ToString("g",System.Threading.Thread.CurrentThread.CurrentUICulture),
										};

										newitem.Selected += fi_node_Selected;
										newitem.GotFocus += FileSubNode_GotFocus;
										newitem.MouseDoubleClick += FileNode_MouseDoubleClick;

										String file_name = (String)file.FullName;
										String theName = Path.GetFileNameWithoutExtension(file_name);

										// Reads the ident and panel name out of each file into the
										// item's fields by reference. Both feed the tooltip
										// ("name", newline, "ident: panel") and are also matched
										// by the search.
										TargetConfiguration.LoadCIEDetail(file_name, ref newitem._Ident, ref newitem._PanelName);

										// Two double-click handlers run in subscription order:
										// FileNode_MouseDoubleClick raises onOK for the current
										// selection, then fi_node_MouseDoubleClick records the
										// file and closes.
										newitem.MouseDoubleClick += fi_node_MouseDoubleClick;
										newitem.ToolTip = theName +"\n"+ newitem._Ident + ": " + newitem._PanelName;
										
										item.Items.Add(newitem);
									}
								}

								HeadNode.Items.Add(item);

								// Every project folder matching StartFilePath is expanded and
								// selected in turn. FoundNode keeps the first match and only
								// decides whether the head node must be selected instead.
								if (StartFilePath.Contains(item.TheFolder))
								{
									HeadNode.IsExpanded = true;
									item.IsExpanded = true;
									item.IsSelected = true;

									if (FoundNode == null)
									{
										FoundNode = item;
									}
								}
							}
							FolderTreeView.Items.Add(HeadNode);

							// With no match, the head node is selected. That raises
							// FolderTreeView_SelectedItemChanged, which expands it.
							if (FoundNode == null)
							{
								HeadNode.IsSelected = true;
								FoundNode = HeadNode;
							}
						}
					}
				}
				else
				{
					// Branch B: any other folder. Visible subfolders whose path contains the fixed
					// projects folder name (except Maps) get their children built now. Every other
					// subfolder becomes a single lazy item that DriveSubHeadNode_Selected fills on
					// first selection. Matching files at this level follow.
					DirectoryInfo theFolder = new DirectoryInfo(FullPath);

					Folders = theFolder.GetDirectories();
					Files = theFolder.GetFiles();

					foreach (DirectoryInfo folder in Folders)
					{
						if ((folder.Attributes & FileAttributes.System) != FileAttributes.System
							&& (folder.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
						{
							// A substring test on the full path, so a folder anywhere below the
							// projects folder takes this branch.
							if (folder.FullName.Contains("SmartCell Projects"))
							{
								if (!folder.FullName.Contains("Maps"))
								{
									FolderTreeViewItem item = new FolderTreeViewItem()
									{
										FontSize=12,
										TheText = folder.Name,
										Name = "Node_" + node_number++,
										TheFolder = folder.FullName,
									};

									item.Selected += DriveSubHeadNode_Selected;

									DirectoryInfo[] doc_dirs = folder.GetDirectories();

									foreach (DirectoryInfo doc_dir in doc_dirs)
									{
										FolderTreeViewItem subitem = new FolderTreeViewItem()
										{
											FontSize = 12,
											TheText = doc_dir.Name,
											Name = "Node_" + node_number++,
											TheFolder = doc_dir.FullName,
										};
										subitem.Selected += DriveSubHeadNode_Selected;

										subitem.Expanded += di_node_Expanded;
										subitem.Collapsed += di_node_Collapsed;
										subitem.TheTree = FolderTreeView;

										FileInfo[] fileslist = doc_dir.GetFiles();

										FileInfo[] theFileFiles = fileslist
											.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
	                                            && (file.Attributes & FileAttributes.System) != FileAttributes.System 
	                                            && file.Extension.ToUpper() == ext).ToArray();

										if (Mode == BrowserMode.Open || Mode == BrowserMode.SaveConfig || Mode == BrowserMode.SaveNew)
										{
											
												foreach (FileInfo file in theFileFiles)
												{
													FileTreeViewItem newitem = new FileTreeViewItem(0)
													{
														FontSize=12,
														Height = 22,
														TheFile = file,
														TheText = Path.GetFileNameWithoutExtension(file.Name),
														Name = "Node_" + node_number++,
														TheDate = file.LastWriteTime.ToString("g", System.Threading.Thread.CurrentThread.CurrentUICulture),
													};

													newitem.Selected += fi_node_Selected;
													newitem.GotFocus += FileSubNode_GotFocus;
													newitem.MouseDoubleClick += FileNode_MouseDoubleClick;

													String file_name = (String)file.FullName;
													String theName = Path.GetFileNameWithoutExtension(file_name);

													TargetConfiguration.LoadCIEDetail(file_name, ref newitem._Ident, ref newitem._PanelName);

													newitem.MouseDoubleClick += fi_node_MouseDoubleClick;
													newitem.ToolTip = theName + "\n" + newitem._Ident + ": " + newitem._PanelName;

													subitem.Items.Add(newitem);
												}
											
										}

										item.Items.Add(subitem);

										// Only the first sub-folder matching StartFilePath is
										// remembered. Later matches are ignored.
										if (StartFilePath.Contains(subitem.TheFolder) && FoundNode == null)
										{
											FoundNode = subitem;
										}
									}
									FolderTreeView.Items.Add(item);

									// Once a match is found, it is re-selected and re-expanded
									// after every later top-level item too, so it stays the final
									// selection.
									if (FoundNode != null)
									{
										FoundNode.IsSelected = true;
										FoundNode.IsExpanded = true;
										HeadNode = FoundNode;
									}
								}
							}
							else
							{
								FolderTreeViewItem item = new FolderTreeViewItem()
								{
									FontSize=12,
									TheText = folder.Name,
									Name = "Node_" + node_number++,
									TheFolder = folder.FullName,
								};

								item.Selected += DriveSubHeadNode_Selected;

								FolderTreeView.Items.Add(item);

								// A lazy folder whose path is contained in StartFilePath is
								// selected. Its Selected handler then loads its children and keeps
								// walking toward the start path.
								if (StartFilePath.Contains(item.TheFolder))
								{
									item.IsSelected = true;
									item.IsExpanded = true;
									HeadNode = item;
								}
							}
						}
					}

					// Files directly in FullPath keep their extension in TheText (file.Name).
					// Files under project folders show the name without it.
					if (Files.Count() > 0)
					{
						FileInfo[] theFiles = Files.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                                    && (file.Attributes & FileAttributes.System) != FileAttributes.System 
                                    && file.Extension.ToUpper() == ext).ToArray();

						foreach (FileInfo file in theFiles)
						{
							FileTreeViewItem item = new FileTreeViewItem(0)
							{
								FontSize=12,
								Height = 22,
								FontWeight = FontWeights.Normal,
								FontFamily = new System.Windows.Media.FontFamily("Verdana"),
								TheFile = file,
								TheText = file.Name,
								Name = "Node_" + node_number++,
								Focusable = true,
								TheDate = file.LastWriteTime.ToString("g", System.Threading.Thread.CurrentThread.CurrentUICulture),
							};

							item.Selected += fi_node_Selected;
							item.GotFocus += FileSubNode_GotFocus;
							item.MouseDoubleClick += FileNode_MouseDoubleClick;

							FolderTreeView.Items.Add(item);
						}
					}
				}
			}		

			// The search list is rebuilt only after the right tree is complete, so it reflects the
			// nodes just created.
			PopulateDictionary(FolderTreeDictionary,FolderTreeList, FolderTreeView);

			// In SaveConfig and Create any folder is a valid target, so OK is enabled without a
			// file selection. Handled stops the routed event from bubbling further.
			if (Mode == BrowserMode.SaveConfig)
            {
				OkButton.IsEnabled = true;
				e.Handled = true;
			}

			if(Mode== BrowserMode.Create)
            {
				OkButton.IsEnabled = true;
				e.Handled = true;
            }

			// Called again because the selections set above have changed the breadcrumb.
			SetCombinedName();
		}

		private void FileSubNode_GotFocus(object sender, RoutedEventArgs e)
		{
			SetCombinedName();
		}

		/// <summary>
		/// Common teardown for OK, Cancel and double-click. Emptying both trees drops the items and
		/// the handlers attached to them. The null-argument close notification pairs with the
		/// constructor's open request.
		/// </summary>
		private void CloseRequested()
		{
			if (FolderTreeView != null && FolderTreeView.HasItems)
				FolderTreeView.Items.Clear();

			if (DriveTreeView != null && DriveTreeView.HasItems)
				DriveTreeView.Items.Clear();

			TargetConfiguration.RequestCloseNotification(null);
		}

		/// <summary>
		/// The header bar's close button behaves exactly like Cancel: teardown first, then
		/// onCancel.
		/// </summary>
		private void HeaderBar_OnClose()
		{
			CloseRequested();

			if (onCancel != null)
			{
				onCancel(this);
			}
		}

		/// <summary>
		/// Runs on both hide and show. Hiding returns at once, while showing rebuilds the whole
		/// left tree. Logical drives are read before the visibility check.
		/// </summary>
		private void ProjectBrowserNew_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			string[] drives = Environment.GetLogicalDrives();

			TreeViewItem FoundNode = null;

			if (e.Property.Name == "IsVisible")
			{
				if ((bool)e.NewValue == false)
				{
					return;
				}
			}

			string UserDocs = TargetConfiguration.UserDocumentsPath;

			string DirRoot = Path.GetPathRoot(UserDocs);

			// The Browse dialogs start from the start path captured here.
			_FilePath = StartFilePath;

			if(FolderTreeView.HasItems)
                FolderTreeView.Items.Clear();

			if(DriveTreeView.HasItems)
				DriveTreeView.Items.Clear();

			UiServices.SetBusyState();

            // Top-level "Libraries" header. Plain TreeViewItem headers are ignored by
            // DriveSubHeadNode_Selected, and expanding one selects it through
            // DriveSubHeadNode_Expanded.
            TreeViewItem Libraries = new TreeViewItem()
            {
				FontSize=12,
				Header = "Libraries",
                Name = "Node_" + node_number++
            };

			Libraries.Selected += DriveSubHeadNode_Selected;
			Libraries.Expanded += DriveSubHeadNode_Expanded;
			Libraries.Collapsed += DriveSubHeadNode_Collapsed;

            TreeViewItem Documents = new TreeViewItem() { 
				FontSize=12,
				Header = "Documents",
				Name = "Node_" + node_number++ ,
            };

			Documents.Selected += DriveSubHeadNode_Selected;
			Documents.Expanded += DriveSubHeadNode_Expanded;
			Documents.Collapsed += DriveSubHeadNode_Collapsed;

            TreeViewItem MyDocuments = new TreeViewItem(){
                FontSize=12,
                Header = "My Documents",
                Name = "Node_" + node_number++,
            };
            FolderTreeViewItem SubMyDocuments;

			MyDocuments.Selected += DriveSubHeadNode_Selected;

            DirectoryInfo myDocdir = new DirectoryInfo(TargetConfiguration.UserDocumentsPath);

            DirectoryInfo[] dirs = myDocdir.GetDirectories();

            // Each visible subfolder of the configured user documents path becomes one folder
            // item. Its children are not loaded here.
            foreach (DirectoryInfo dir in dirs)
            {
                if ((dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                    && (dir.Attributes & FileAttributes.System) != FileAttributes.System)
                {
                    FolderTreeViewItem item = new FolderTreeViewItem(){
                        FontSize=12,
                        TheText = dir.Name,
                        Name = "Node_" + node_number++,
                        TheFolder = dir.FullName,
                    };
                    SubMyDocuments = item;

                    SubMyDocuments.Expanded += di_node_Expanded;
                    SubMyDocuments.Collapsed += di_node_Collapsed;
                    SubMyDocuments.TheTree = DriveTreeView;

                    // Match precedence is first My Documents subfolders, then Public Documents
                    // subfolders, then drives. Since a root such as "C:\" is contained in most
                    // paths on that drive, a drive is chosen only when no documents subfolder
                    // matched.
                    if (StartFilePath.Contains(SubMyDocuments.TheFolder) && FoundNode == null)
                    {
                        FoundNode = SubMyDocuments;
                    }

                    MyDocuments.Items.Add(SubMyDocuments);                    
                }
            }

            Documents.Items.Add(MyDocuments);

            TreeViewItem PublicDocuments = new TreeViewItem() { 
				FontSize=12,
				Header = "Public Documents",
				Name = "Node_" + node_number++,
                Focusable = true
            };
			FolderTreeViewItem SubPublicDocuments;

            PublicDocuments.Selected += DriveSubHeadNode_Selected;

            DirectoryInfo pubDocdir = new DirectoryInfo(TargetConfiguration.PublicDocumentsPath);

            // Public subfolders named Diagnostics, Image Files or Maps are left out, as are hidden
            // and system ones.
            DirectoryInfo[] pdirs = pubDocdir.GetDirectories().Where(dir => (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
					&& (dir.Attributes & FileAttributes.System) != FileAttributes.System 
					&& dir.Name != "Diagnostics" && dir.Name != "Image Files" && dir.Name != "Maps").ToArray();

            foreach (DirectoryInfo pdir in pdirs)
            {
                FolderTreeViewItem item = new FolderTreeViewItem(){
					FontSize=12,
                    TheText = pdir.Name,
                    Name = "Node_" + node_number++,
                    TheFolder = pdir.FullName
                };
                SubPublicDocuments = item;
                SubPublicDocuments.Expanded += di_node_Expanded;
                SubPublicDocuments.Collapsed += di_node_Collapsed;
                SubPublicDocuments.TheTree = DriveTreeView;

                if (StartFilePath.Contains(SubPublicDocuments.TheFolder) && FoundNode == null)
                {
                    FoundNode = SubPublicDocuments;
                }
                PublicDocuments.Items.Add(SubPublicDocuments);

                // Unlike My Documents, a matching public subfolder is expanded even if it is not
                // the first match.
                if(StartFilePath.Contains(SubPublicDocuments.TheFolder))
					SubPublicDocuments.IsExpanded=true;
            }
            Documents.Items.Add(PublicDocuments);

            Libraries.Items.Add(Documents);

			DriveTreeView.Items.Add(Libraries);

			// Which documents branch opens is decided from the Environment special folders, not
			// from the configuration's own paths.
			if (StartFilePath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SmartCell Projects"))
			{
				Libraries.IsExpanded = true;
				Documents.IsExpanded = true;
				MyDocuments.IsExpanded = true;
			}
			else if (StartFilePath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments)))
			{
				Libraries.IsExpanded = true;
				Documents.IsExpanded = true;
				PublicDocuments.IsExpanded = true;
			}

			// Not focusable, so keyboard focus skips the Computer header itself.
			TreeViewItem Computer = new TreeViewItem() { 
				FontSize=12,
				Header = "Computer",
				Name = "Node_" + node_number++,
                Focusable = false
            };

			Computer.Selected += DriveSubHeadNode_Selected;                                                                                                                    
            
            foreach(string drive in drives)
			{
				DriveInfo di = new DriveInfo(drive);

				// Drives that are not ready (for example, without media) are skipped. Only Fixed
				// and Network drives get an item.
				if (di.IsReady == true)
				{
					DriveTreeViewItem SubComputer = null;

					if (di.DriveType == DriveType.Fixed)
					{
						SubComputer = new DriveTreeViewItem() { FontSize=12 };

						// A drive without a label shows as "Local Disk (C:\)", and one with label
						// "Data" as "Data (C:\)". ConvertPathtoFullPath later recovers "C:\" from
						// between the parentheses.
						if (di.VolumeLabel == "")
						{
							SubComputer.Header = "Local Disk (" + di.Name + ")";
						}
						else
						{
							SubComputer.Header = di.VolumeLabel + " (" + di.Name + ")";
						}

						SubComputer.TheDrive = di.Name;
						SubComputer.TheTree = DriveTreeView;

						SubComputer.Name = "Node_" + node_number++;
						SubComputer.Selected += DriveNode_Selected;

						SubComputer.Expanded += DriveSubHeadNode_Expanded;
						SubComputer.Collapsed += DriveSubHeadNode_Collapsed;
					}
					else if (di.DriveType == DriveType.Network)
					{
						SubComputer = new DriveTreeViewItem(){ FontSize = 12 };

						// Network drive headers begin with the UNC path from Pathing.GetUNCPath,
						// followed by the label if any and the drive name in parentheses.
						string UNC_path = Pathing.GetUNCPath(di.Name);

						if (di.VolumeLabel != "")
						{
							SubComputer.Header = UNC_path + " " + di.VolumeLabel + " (" + di.Name + ")";
						}
						else
						{
							SubComputer.Header = UNC_path + " (" + di.Name + ")";
						}
						SubComputer.TheDrive = di.Name;
						SubComputer.TheTree = DriveTreeView;

						SubComputer.Name = "Node_" + node_number++;
						SubComputer.Selected += DriveNode_Selected;

						SubComputer.Expanded += DriveSubHeadNode_Expanded;
						SubComputer.Collapsed += DriveSubHeadNode_Collapsed;
					}

					if (SubComputer != null)
					{
						Computer.Items.Add(SubComputer);

						if (StartFilePath.Contains(SubComputer.TheDrive) && FoundNode == null)
						{
							FoundNode = SubComputer;
						}
					}
				}
			}

			DriveTreeView.Items.Add(Computer);

			Computer.IsExpanded = true;

			// Selecting the found node raises DriveTreeView_SelectedItemChanged, which fills the
			// right tree for it.
			if (FoundNode != null)
				FoundNode.IsSelected = true;

		}

		/// <summary>
		/// Walks up from each tree's selected item to its root, prefixing each level. A file
		/// "Site1.ext" in folder "A" under the "Projects" head gives "Projects &gt; A &gt;
		/// Site1.ext". Joined after the left part "Libraries &gt; Documents &gt; My Documents &gt;
		/// Data &gt; ", ConvertPathtoFullPath turns it into
		/// "&lt;Personal&gt;\Data\Projects\A\Site1.ext".
		/// </summary>
		void SetCombinedName()
        {
			string combined_string= "";
			string subfolder = "";

			object node = DriveTreeView.SelectedItem;
			combined_string = "";
			while(node != null)
            {
				node = EnumerateCombinedName(node, ref combined_string);
			}

			node = FolderTreeView.SelectedItem;
			subfolder = "";

			while (node != null)
			{
				node = EnumerateCombinedName(node, ref subfolder);
			}

			CombinedName.Text = combined_string + subfolder;
			FullyQualifiedPath =  ConvertPathtoFullPath(CombinedName.Text);
		}

		/// <summary>
		/// Handles one level and returns the parent to visit next, or null to stop. The walk stops
		/// when an item has no parent, or at a parent of an unlisted type such as the TreeView
		/// itself. A file replaces the accumulated name, so it is only expected at the start of a
		/// walk. Other types prepend "text &gt; ".
		/// </summary>
		object EnumerateCombinedName(object node, ref string name)
        {
			string typestring = node.GetType().ToString();

			switch (typestring)
			{
				case "QuadeTo.UIComponents.WPF.FileTreeViewItem":
					FileTreeViewItem fi_object = (FileTreeViewItem)node;
					name = Path.GetFileName(fi_object.TheFile.FullName);

					if (fi_object.Parent != null)
					{
						return fi_object.Parent;
					}
					break;
				case "QuadeTo.UIComponents.WPF.FolderTreeViewItem":
					FolderTreeViewItem folder_object = (FolderTreeViewItem)node;
					name = folder_object.TheText + " > " + name;
					if (folder_object.Parent != null)
					{
						return folder_object.Parent;
					}
					break;
				case "System.Windows.Controls.TreeViewItem":
					TreeViewItem trv_object = (TreeViewItem)node;
					name = trv_object.Header.ToString() +" > "+ name;
					if (trv_object.Parent != null)
					{
						return trv_object.Parent;
					}
					break;
				case "QuadeTo.UIComponents.WPF.DriveTreeViewItem":
					DriveTreeViewItem drv_object = (DriveTreeViewItem)node;
					name = drv_object.Header+ " > " + name;
					if (drv_object.Parent != null)
					{
						return drv_object.Parent;
					}
					break;
				default:
					break;
			}
			return null;
		}

		/// <summary>
		/// Converts a plain path string into the fully qualified path.
		/// </summary>
		/// <param name="plainpath"></param>
		/// <returns></returns>
		string ConvertPathtoFullPath(string plainpath)
		{
			string fullpath = "";
			char[] Delimiters = { '>' };
			char[] drivesplits = {'(',')' };
			// Matches an upper-case letter, a colon and a backslash anywhere in a piece. Splitting
			// "Local Disk (C:\)" on the parentheses gives "Local Disk ", "C:\" and "", and the
			// second piece matches.
			var drive_regex = new Regex(@"[A-Z][:][\\]");
			Match full_drive_mach = null;
			string[] pathfragments = plainpath.Split(Delimiters);

            foreach (string path in pathfragments)
            {
                switch (path.Trim())
                {
					case "Libraries":
						break;
					case "Documents":
						break;
					case "Computer":
						break;
					case "My Documents":
						fullpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\";
						break;
					case "Public Documents":
						fullpath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\";
						break;
					default:
						string[] path_drivesplits = path.Trim().Split(drivesplits);

						for(int i = 0; i < path_drivesplits.Length; i++)
                        {
							string path_drivestring = path_drivesplits[i];
							try
							{
								full_drive_mach = drive_regex.Match(path_drivestring);
								if (full_drive_mach.Success)
								{
									fullpath = path_drivestring;
									break;
								}
							}
							catch (Exception)
							{
							}

						}

						// full_drive_mach is reassigned for every fragment, since Split always
						// yields at least one piece. A success here therefore refers to the
						// current fragment only.
						if(full_drive_mach == null || !full_drive_mach.Success)
                        {
							if (path.Trim() != "")
							{
								if (Path.HasExtension(path.Trim()))
								{
									fullpath += path.Trim();
								}
								else
								{
									fullpath += path.Trim() + "\\";
								}
							}
						}

						break;
				}
            }
			return fullpath;
		}

        /// <summary>
        /// OK follows whether the selected file has the configuration extension. Handled stops
        /// Selected from bubbling to ancestor items, whose DriveSubHeadNode_Selected would
        /// otherwise run.
        /// </summary>
        private void fi_node_Selected(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(FileTreeViewItem))
            {
                FileTreeViewItem fnode = (FileTreeViewItem)sender;
                string ext = new FileType(FileTypes.Configurationdata).ExtensionLabel.ToUpper();

                if (fnode.TheFile.Extension.ToUpper() == ext)
                {
                    OkButton.IsEnabled = true;
                }
                else
                {
                    OkButton.IsEnabled = false;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only exact TreeViewItem headers react. Collapsing deselects the header, disables OK and
        /// collapses its direct folder children, so reopening shows them closed.
        /// </summary>
        private void SubHeadNode_Collapsed(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TreeViewItem))
            {
                TreeViewItem node = (TreeViewItem)sender;

				node.IsSelected = false;
				OkButton.IsEnabled = false;

                if (node.HasItems)
                {
                    foreach (object subNode in node.Items)
                    {
                        if (subNode.GetType() == typeof(FolderTreeViewItem))
                        {
                            (subNode as FolderTreeViewItem).IsExpanded = false;
                        }
                    }
                }
            }
        }

        private void SubHeadNode_Expanded(object sender, RoutedEventArgs e)
        {
            
        }

        private void DriveSubHeadNode_Collapsed(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TreeViewItem))
            {
                TreeViewItem node = (TreeViewItem)sender;

                node.IsSelected = false;
				OkButton.IsEnabled = false;

                if (node.HasItems)
                {
                    foreach (object subNode in node.Items)
                    {
                        if (subNode.GetType() == typeof(FolderTreeViewItem))
                        {
                            (subNode as FolderTreeViewItem).IsExpanded = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expanding a plain header selects it. Handled keeps Expanded from bubbling to ancestor
        /// headers.
        /// </summary>
        private void DriveSubHeadNode_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TreeViewItem))
            {
                ((TreeViewItem)sender).IsSelected = true;
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// The first selection of a drive loads its visible top-level folders and expands it. Later
        /// selections reuse those children because HasItems is then true. A plain "Projects" head
        /// left in the right tree is cleared.
        /// </summary>
        private void DriveNode_Selected(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(DriveTreeViewItem))
            {
                DriveTreeViewItem disender = (DriveTreeViewItem)sender;

                if (disender.HasItems == false)
				{
					DirectoryInfo theFolder = new DirectoryInfo(disender.TheDrive);
					DirectoryInfo[] theDocFolders = theFolder.GetDirectories();

					foreach (DirectoryInfo docFolder in theDocFolders)
					{
						if ((docFolder.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
							&& (docFolder.Attributes & FileAttributes.System) != FileAttributes.System)
						{
							FolderTreeViewItem item = new FolderTreeViewItem()
							{
								FontSize=12,
								TheText = docFolder.Name,
								Name = "Node_" + node_number++,
								TheFolder = docFolder.FullName,
							};

							item.Expanded += di_node_Expanded;
							item.Collapsed += di_node_Collapsed;
							item.TheTree = DriveTreeView;

							disender.Items.Add(item);
						}
					}

					disender.IsExpanded = true;
				}

				if (FolderTreeView.HasItems && FolderTreeView.Items[0].GetType() == typeof(TreeViewItem))
					FolderTreeView.Items.Clear();

                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Collapsing a folder deselects it. Expanding one (below) selects it, and in the left tree
        /// that triggers a right-tree rebuild.
        /// </summary>
        private void di_node_Collapsed(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(FolderTreeViewItem))
            {
				FolderTreeViewItem node = (FolderTreeViewItem)sender;
				node.IsSelected = false;
			}
        }

        private void di_node_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(FolderTreeViewItem))
            {
				FolderTreeViewItem node = (FolderTreeViewItem)sender;
				node.IsSelected = true;
            }
        }
		/// <summary>
		/// Plain headers are ignored. A folder with no children loads its visible subfolders and
		/// matching files once, so an empty folder is read again on each selection. Handled at the
		/// end stops the event from bubbling, so ancestors do not reload.
		/// </summary>
		private void DriveSubHeadNode_Selected(object sender, RoutedEventArgs e)
		{
			if (sender.GetType() == typeof(TreeViewItem))
			{
				e.Handled = true;
				return;
			}
			else if (sender.GetType() == typeof(FolderTreeViewItem))
			{
				FolderTreeViewItem node = (FolderTreeViewItem)sender;

				if (node.HasItems == false)
				{
					string ext = new FileType(FileTypes.Configurationdata).ExtensionLabel.ToUpper();
                    UiServices.SetBusyState();

                    // Empty defaults keep the counts valid if reading fails. On failure the error
                    // is shown and the node stays empty, so a later selection retries.
                    DirectoryInfo[] folders = new DirectoryInfo[0];
					FileInfo[] files = new FileInfo[0];

					try
					{
						DirectoryInfo theFolder = new DirectoryInfo(node.TheFolder);

						folders = theFolder.GetDirectories();
						files = theFolder.GetFiles();
					}
					catch (Exception ex)
					{
						new ModalDialog("Error reading folders: " + ex.Message, Properties.Resources.ErrorMessage_000);
						e.Handled = true;
						return;
					}

					if (folders.Count() > 0)
					{
						foreach (DirectoryInfo folder in folders)
						{
							if ((folder.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
								&& (folder.Attributes & FileAttributes.System) != FileAttributes.System)
							{
								// Below the projects folder, Diagnostics and Image Files
								// subfolders are not shown.
								if (folder.FullName.Contains("SmartCell Projects")
									&& (folder.FullName.Contains("Diagnostics") || folder.FullName.Contains("Image Files")))
								{
									continue;
								}

								FolderTreeViewItem item = new FolderTreeViewItem()
								{
									FontSize=12,
									TheText = folder.Name,
									Name = "Node_" + node_number++,
									TheFolder = folder.FullName,
								};

								item.Selected += DriveSubHeadNode_Selected;

								node.Items.Add(item);

								// Selecting a child that matches StartFilePath raises this handler
								// again for the child. Loading therefore continues down the start
								// path one level per call.
								if (StartFilePath.Contains(item.TheFolder))
								{
									item.IsSelected = true;
									item.IsExpanded = true;
								}
							}
						}
					}

					if (files.Count() > 0)
					{
						FileInfo[] hiddenFilteredFiles = files.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
                                                    && (file.Attributes & FileAttributes.System) != FileAttributes.System
                                                    && file.Extension.ToUpper() == ext).ToArray();

						foreach (FileInfo file in hiddenFilteredFiles)
						{
							// Both branches build identical file items. Neither gets the ident and
							// panel lookup or the tooltip used for project folders.
							if (file.FullName.Contains("SmartCell Projects"))
							{
								FileTreeViewItem item = new FileTreeViewItem(0)
								{
									FontSize=12,
									Height = 22,
									FontWeight = FontWeights.Normal,
									FontFamily = new System.Windows.Media.FontFamily("Verdana"),
									TheFile = file,
									TheText = file.Name,
									Name = "Node_" + node_number++,
									Focusable = true,
									TheDate = file.LastWriteTime.ToString("g", System.Threading.Thread.CurrentThread.CurrentUICulture),
								};

								item.Selected += fi_node_Selected;
								item.MouseDoubleClick += FileNode_MouseDoubleClick;

								node.Items.Add(item);
							}
							else
							{
								FileTreeViewItem item = new FileTreeViewItem(0)
								{
									FontSize=12,
									Height = 22,
									FontWeight = FontWeights.Normal,
									FontFamily = new System.Windows.Media.FontFamily("Verdana"),
									TheFile = file,
									TheText = file.Name,
									Name = "Node_" + node_number++,
									Focusable = true,
									TheDate = file.LastWriteTime.ToString("g", System.Threading.Thread.CurrentThread.CurrentUICulture),
								};

								item.Selected += fi_node_Selected;
								item.MouseDoubleClick += FileNode_MouseDoubleClick;

								node.Items.Add(item);
							}
						}
					}

					if (node.HasItems==true) { node.IsExpanded = true; }
				}
			}
			e.Handled = true;
		}

		

		/// <summary>
		/// Acts on the right tree's current selection, not on the clicked sender. A file raises
		/// onOK with its full path and then closes. A folder with children is fully expanded,
		/// deselected and the browser stays open. With nothing selected, it closes without raising
		/// any event.
		/// </summary>
		private void FileNode_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			UiServices.SetBusyState();
			if (FolderTreeView.SelectedItem != null)
			{
				if (FolderTreeView.SelectedItem.GetType() == typeof(FileTreeViewItem))
				{
					FileTreeViewItem selected = (FileTreeViewItem)FolderTreeView.SelectedItem;

					_ProjectName = selected.TheFile.FullName;

					if (onOK != null)
					{
						onOK(this, _ProjectName);
					}

				}
				else if (((TreeViewItem)FolderTreeView.SelectedItem).HasItems)
				{
					((TreeViewItem)FolderTreeView.SelectedItem).ExpandSubtree();
					((TreeViewItem)FolderTreeView.SelectedItem).IsSelected = false;
					return;
				}
			}

			CloseRequested();
		}

		/// <summary>
		/// Marks Selected as handled for plain headers only, so they stop the event there.
		/// </summary>
		private void HeadNode_Selected(object sender, RoutedEventArgs e)
		{
			if (sender.GetType() == typeof(TreeViewItem))
			{
				e.Handled = true;
				return;
			}
		}

		/// <summary>
		/// Records the double-clicked file and closes without raising onOK. It runs after
		/// FileNode_MouseDoubleClick where both are attached.
		/// </summary>
		private void fi_node_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender.GetType() == typeof(FileTreeViewItem))
            {
				FileTreeViewItem node = (FileTreeViewItem)sender;

				_ProjectName = node.TheFile.FullName;

				CloseRequested();
			}
		}
		/// <summary>
		/// Event handler for Ok_button click event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>Retrieves the selected from the TreeView, checks if the file exits if configruation is being saved, checks the file name for invalid characters</remarks>
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{		
			// Which box is visible selects the action: new project folder, new configuration name,
			// or plain selection. NewButton_Click and NewConfig_Click each hide the other box, so
			// at most one is expected to be visible.
			UiServices.SetBusyState();

			//Hide the NewprojectBox
			if (NewFolderBox.Visibility == Visibility.Visible)
			{
				NewFolderBox.Visibility = Visibility.Collapsed;

				// Create mode resets the configuration's file name to the new-project label plus
				// the extension for its project type before onNew is raised.
				if (Mode == BrowserMode.Create)
				{
					TargetConfiguration.ConfigFilename = Properties.Resources.PageLabel_NewProject + "." + TargetConfiguration.FileExtensions[(int)TargetConfiguration.TheProjectType];
                    // Without an onNew subscriber, or with an empty name, nothing is raised and
                    // the code falls through to CloseRequested.
                    if (onNew != null)
						if(NewProjectName.Text != "")
						{
							// Each change of IsSelected raises FolderTreeView_SelectedItemChanged,
							// which recomputes FullyQualifiedPath. The loop therefore moves the
							// selection up until it reaches a node named Projects or a root, and
							// FullyQualifiedPath ends at that folder. That handler also copies each
							// folder's name into the box, so the typed name is kept first.
							string typed_name = NewProjectName.Text;

							while(FolderTreeView.SelectedItem != null)
							{
								// Each branch either breaks or moves the selection one level up. A
								// root item's Parent is the TreeView, which "as TreeViewItem"
								// turns into null, so the loop always ends.
								if (FolderTreeView.SelectedItem.GetType() == typeof(FolderTreeViewItem))
								{
									FolderTreeViewItem Node = (FolderTreeViewItem)FolderTreeView.SelectedItem;

									if (Node.TheText == "Projects") { break; }

									TreeViewItem focus = Node.Parent as TreeViewItem;

									if (focus == null)
									{
										break;
									}

									focus.IsSelected = true;
								}
								else if (FolderTreeView.SelectedItem.GetType() == typeof(TreeViewItem))
								{
									TreeViewItem Node = (TreeViewItem)FolderTreeView.SelectedItem;

									if (Node.Header.ToString() == "Projects") { break; }

									TreeViewItem focus = Node.Parent as TreeViewItem;

									if (focus == null)
									{
										break;
									}

									focus.IsSelected = true;
								} 
								else if (FolderTreeView.SelectedItem.GetType() == typeof(FileTreeViewItem))
                                {
									FileTreeViewItem Node = (FileTreeViewItem)FolderTreeView.SelectedItem;

									if (Node.TheText == "Projects") { break; }

									TreeViewItem focus = Node.Parent as TreeViewItem;

									if (focus == null)
									{
										break;
									}

									focus.IsSelected = true;
								}
							}

							// With FullyQualifiedPath ending in "Projects\" and the name "Site1",
							// the result is "...\Projects\Site1". Only when the path already ends
							// in a folder of that name is it passed on unchanged.
							if (Path.GetFileName(FullyQualifiedPath.TrimEnd('\\')) == typed_name)
							{
								onNew(this, FullyQualifiedPath);
							}
							else
							{
								onNew(this, FullyQualifiedPath + typed_name);
							}
						}
				}
			}
			else if (NewConfigBox.Visibility == Visibility.Visible)
			{
				// A name containing any invalid file-name character shows an error and keeps the
				// browser open with OK still enabled.
				if (NewConfigName.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				{
					new ModalDialog(QuadeTo.Resources.MoreTextStrings.ErrorMessage_InvalidName, Properties.Resources.InvalidFileName_Header);
					OkButton.IsEnabled = true;
					return;
				}
				else
				{
					if (FolderTreeView.SelectedItem != null)
					{
						if (FolderTreeView.SelectedItem.GetType() == typeof(FolderTreeViewItem))
						{

							// Builds folder + "\" + name + "." + project-type extension, for
							// example folder "D:\Cfg" and name "Plant" give "D:\Cfg\Plant.<ext>".
							_ProjectName = ((FolderTreeViewItem)FolderTreeView.SelectedItem).TheFolder + "\\"
                                 + NewConfigName.Text + "." + TargetConfiguration.FileExtensions[(int)TargetConfiguration.TheProjectType];

							// For an existing file, the Yes/No dialog's result comes from
							// FileExists_OnClick. Only Yes raises onOK. No returns without closing
							// so another name can be entered.
							if (File.Exists(_ProjectName))
							{
								ModalDialog mds = new ModalDialog(Properties.Resources.Configuration_File + " " + _ProjectName + Properties.Resources.ErrorMessage_024, ModalDialog.MessageBoxButtons.YesNo, Properties.Resources.WarningMessage_000, FileExists_OnClick, false, null, TextAlignment.Justify);

								if (mds.ShowDialog().Value)
								{
									if (onOK != null)
									{
										onOK(this, _ProjectName);
									}
								}
								else
								{
									OkButton.IsEnabled = true;
									return;
								}
							}
							else
							{
								if (onOK != null)
								{
									onOK(this, _ProjectName);
								}
							}
						}
						else if (FolderTreeView.SelectedItem.GetType() == typeof(FileTreeViewItem))
						{
							// With a file selected, that file itself is the target and goes
							// through the same overwrite prompt.
							_ProjectName = ((FileTreeViewItem)FolderTreeView.SelectedItem).TheFile.FullName;

							if (File.Exists(_ProjectName))
							{
								ModalDialog mds = new ModalDialog(Properties.Resources.Configuration_File + " " + _ProjectName + Properties.Resources.ErrorMessage_024, ModalDialog.MessageBoxButtons.YesNo, Properties.Resources.WarningMessage_000, FileExists_OnClick, false, null, TextAlignment.Justify);

								if (mds.ShowDialog().Value)
								{
									if (onOK != null)
									{
										onOK(this, _ProjectName);
									}
								}
								else
								{
									OkButton.IsEnabled = true;
									return;
								}
							}
							else
							{
								if (onOK != null)
								{
									onOK(this, _ProjectName);
								}
							}
						}
					}
				}
				// Reached after a successful onOK, or when nothing suitable is selected. In both
				// cases the browser then closes.
				NewConfigBox.Visibility = Visibility.Collapsed;
			}
			else
			{
				// Open and Save behave like a double-click: a file raises onOK, while a folder
				// with children is expanded and the browser stays open.
				if (FolderTreeView.SelectedItem != null)
				{
					if (FolderTreeView.SelectedItem.GetType() == typeof(FileTreeViewItem))
                    {
						FileTreeViewItem selected = (FileTreeViewItem)FolderTreeView.SelectedItem;

						_ProjectName = selected.TheFile.FullName;

						if (onOK != null)
						{
							onOK(this, _ProjectName);
						}

					}
					else if (((TreeViewItem)FolderTreeView.SelectedItem).HasItems)
					{
                        ((TreeViewItem)FolderTreeView.SelectedItem).ExpandSubtree();
						((TreeViewItem)FolderTreeView.SelectedItem).IsSelected =false;
						return;
					}
				}
			}

			// The bare minimum content in the tree: Libraries-Computers-Drives
			// OnClose the Tree and EventHandlers are destroyed.

			CloseRequested();
		}

		/// <summary>
		/// Yes and No become the dialog's DialogResult, which is what ShowDialog().Value reports in
		/// OKButton_Click. Other results leave it unset.
		/// </summary>
		private void FileExists_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
		{
			switch (Result)
			{
				case ModalDialog.DialogResultValue.Yes:
					Owner.DialogResult = true;
					break;
				case ModalDialog.DialogResultValue.No:
					Owner.DialogResult = false;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Depth-first search for a selected file among leaf items. Returns the first file path
		/// found, or "" if none is found. Every child is cast to TreeViewItem by the foreach.
		/// </summary>
		string GetSelected(TreeViewItem node)
		{
			string selected = "";

			if (node.HasItems)
			{
				foreach(TreeViewItem subnode in node.Items)
				{
					if (subnode.HasItems)
					{
						selected = GetSelected(subnode);
					}
					else
					{
						if(subnode.IsSelected && subnode.GetType()==typeof(FileTreeViewItem))
                        {
							selected = ((FileTreeViewItem)subnode).TheFile.FullName;
						}
					}

					if (selected != "")
					{
						break;
					}
				}
			}
			else
			{
				if (node.IsSelected && node.GetType() == typeof(FileTreeViewItem))
				{
					selected = ((FileTreeViewItem)node).TheFile.FullName;
				}
			}
			return selected;
		}

		/// <summary>
		/// Teardown first, then onCancel, the same order as the header bar's close button.
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			CloseRequested();

			if (onCancel != null)
			{
				onCancel(this);
			}
		}

		/// <summary>
		/// Toggles the new-folder box after hiding the configuration box, so the two are never
		/// shown together. A focus handler is attached each time the box is opened.
		/// </summary>
		private void NewButton_Click(object sender, RoutedEventArgs e)
		{
			NewConfigBox.Visibility = Visibility.Collapsed;

			if (NewFolderBox.Visibility == Visibility.Collapsed)
			{
				NewFolderBox.IsVisibleChanged += NewProject_IsVisibleChanged;
				NewFolderBox.Visibility = Visibility.Visible;
				FolderTreeView.Focusable = true;
			}
			else
			{
				NewFolderBox.Visibility = Visibility.Collapsed;
				FolderTreeView.Focusable = true;
			}
		}

		/// <summary>
		/// The configuration-name counterpart of NewButton_Click: it hides the folder box and
		/// toggles its own box.
		/// </summary>
		private void NewConfig_Click(object sender, RoutedEventArgs e)
		{
			NewFolderBox.Visibility = Visibility.Collapsed;

			if (NewConfigBox.Visibility == Visibility.Collapsed)
			{
				NewConfigBox.IsVisibleChanged += NewConfig_IsVisibleChanged;
				NewConfigBox.Visibility = Visibility.Visible;
				FolderTreeView.Focusable = true;
			}
			else
			{
				NewConfigBox.Visibility = Visibility.Collapsed;
				FolderTreeView.Focusable = true;
			}
		}



		/// <summary>
		/// Only exact TreeViewItem senders are handled. An expanded header with children enables
		/// OK.
		/// </summary>
		private void FolderTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender.GetType() == typeof(TreeViewItem))
			{
				TreeViewItem node = (TreeViewItem)sender;

				if (node.HasItems && node.IsExpanded)
				{
					OkButton.IsEnabled = true;
				}
			}
		}

		/// <summary>
		/// Focus is deferred to ContextIdle, after layout and rendering, so the text box that has
		/// just become visible can accept it.
		/// </summary>
		private void NewProject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate ()
				{
					NewProjectName.Focus();
				}));
			}
		}

		private void NewConfig_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate ()
				{
					NewConfigName.Focus();
				}));
			}
		}

		/// <summary>
		/// Toggles the search panel. Each opening adds another visibility handler.
		/// </summary>
		private void FindButton_Click(object sender, RoutedEventArgs e)
		{
			if (SearchBox.Visibility == Visibility.Collapsed)
			{
				SearchBox.IsVisibleChanged += SearchBox_IsVisibleChanged;
				SearchBox.Visibility = Visibility.Visible;
			}
			else
			{
				SearchBox.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Showing the panel clears any earlier search text and focuses the box after layout.
		/// </summary>
		private void SearchBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				SearchTextBox.Clear();

				SearchBox.Visibility = Visibility.Visible;

				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate ()
				{
					SearchTextBox.Focus();
				}));
			}
		}

		/// <summary>
		/// Enter in the tree acts as OK only while OK is enabled. OKButton_Click does not use its
		/// arguments, so nulls are passed.
		/// </summary>
		private void FolderTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && OkButton.IsEnabled)
			{
				OKButton_Click(null, null);
			}
		}

		/// <summary>
		/// Event handler for SelectedItemChanged event of FolderTreeView
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>Retrieves the FullyQualifiedPath,populates Searchbox with Tree items, sets sorting by name or date </remarks>
		private void FolderTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (FolderTreeView.SelectedItem != null)
			{
				if (FolderTreeView.SelectedItem.GetType() == typeof(TreeViewItem))
				{
					((TreeViewItem)FolderTreeView.SelectedItem).IsExpanded = true;
				}
				else if (FolderTreeView.SelectedItem.GetType() == typeof(FolderTreeViewItem))
				{
					if (((FolderTreeViewItem)FolderTreeView.SelectedItem).IsSelected)
					{
						if (Mode == BrowserMode.Create)
						{
							NewProjectName.Text = ((FolderTreeViewItem)FolderTreeView.SelectedItem).TheText;
						}
					}
				}
				else if (FolderTreeView.SelectedItem.GetType() == typeof(FileTreeViewItem))
				{
					// In SaveConfig, picking a file copies its name into the box and moves the
					// selection to the file's parent folder. The handler is detached meanwhile so
					// this change does not re-enter it, and OK then builds folder + name. The
					// catch covers a parent that is not a TreeViewItem.
					if (Mode == BrowserMode.SaveConfig && NewConfigBox.Visibility == Visibility.Visible)
					{
						NewConfigName.Text = ((FileTreeViewItem)FolderTreeView.SelectedItem).TheText;

						FolderTreeView.SelectedItemChanged -= FolderTreeView_SelectedItemChanged;
						try
						{
							((TreeViewItem)(((FileTreeViewItem)FolderTreeView.SelectedItem).Parent)).IsSelected = true;
						}
						catch(Exception) { }
						FolderTreeView.SelectedItemChanged += FolderTreeView_SelectedItemChanged;
					}
				}

				// After any selection change, the search list is rebuilt, the breadcrumb
				// recomputed and the header's sort indicator synced to the shared settings.
				PopulateDictionary(FolderTreeDictionary,FolderTreeList, FolderTreeView);

				SetCombinedName();

				BrowserHeader.SetSortTypeAndDirection(Form1.SortType, Form1.SortDirection);
			}
		}

		private void NewProjectName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && OkButton.IsEnabled)
			{
				OKButton_Click(null, null);
			}
		}

		/// <summary>
		/// OK is enabled once the name is non-empty and valid. It is never disabled here, so
		/// clearing the text later leaves it enabled.
		/// </summary>
		private void NewProjectName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (NewProjectName.Text.Length != 0)
			{
				if (NewProjectName.Text.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
				{
					OkButton.IsEnabled = true;
				}
			}
		}

		private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// The non-short-circuit "|" runs both searches even when the first finds something.
			// The panel closes only when at least one search matched.
			if (e.Key == Key.Return && (DoSearchTree(DriveTreeList) | DoSearchTree(FolderTreeList)))
			{
				SearchBox.Visibility = Visibility.Collapsed;
			}

			if (e.Key == Key.Escape)
			{
				SearchBox.Visibility = Visibility.Collapsed;
			}
		}

		private void CloseImage_MouseDown(object sender, MouseButtonEventArgs e)
		{
			SearchBox.Visibility = Visibility.Collapsed;
		}

		private void SearchImage_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if ((DoSearchTree(DriveTreeList) | DoSearchTree(FolderTreeList)))
			{
				SearchBox.Visibility = Visibility.Collapsed;
			}
		}

		private void OpenSearch_MouseDown(object sender, MouseButtonEventArgs e)
		{
			SearchBox.Visibility = Visibility.Visible;
			SearchTextBox.Focus();
		}

		/// <summary>
		/// Clears earlier matches, deselects the first selected node and unmarks every node. It
		/// then collects nodes whose text, ident or panel name contains the search text, ignoring
		/// case. All matches are highlighted and the first one is brought into view. An empty
		/// search text matches every node with non-empty text.
		/// </summary>
		private bool DoSearchTree(List<TreeStructNew> TheListToSearch)
		{
			bool retval = false;

			SearchList.Clear();

			DeselectNodes(TheListToSearch);

			foreach (TreeStructNew info in TheListToSearch)
			{
				UnMarkNode(info.Node);

				if ((info.TheText != null && IsContainedInRegx(info.TheText, SearchTextBox.Text, true, false))
					|| (info.TheIdent != null && IsContainedInRegx(info.TheIdent, SearchTextBox.Text, true, false))
					|| (info.PanelName != null && IsContainedInRegx(info.PanelName, SearchTextBox.Text, true, false)))
				{
					SearchList.Add(info);
				}

			}

			if (SearchList.Count() > 0)
			{
				foreach (TreeStructNew si in SearchList)
				{
					MarkAsFound(si.Node);
				}

				current_search_node = 0;

				SelectNode(SearchList[current_search_node].Node);

				// With three matches the next index becomes 1. With one match the increment
				// reaches 1, which equals the count, so it is clamped back to 0.
				if (++current_search_node >= SearchList.Count())
				{
					current_search_node = SearchList.Count() - 1;
				}

				retval = true;
			}

			return retval;
		}

		/// <summary>
		/// The search text is escaped, so characters such as '.' or '(' match only themselves. An
		/// empty strA never matches.
		/// </summary>
		private bool IsContainedInRegx(string strA, string strB, bool ignoreCase, bool wholeword)
		{
			string strRegx = "";
			RegexOptions regOptions = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;

			if (wholeword)
			{
				// The search text is escaped, so characters such as '.' or '(' match only
				// themselves. Callers pass ignoreCase true and wholeword false.
				strRegx = "\\b" + Regex.Escape(strB) + "\\b";
			}
			else
			{
				strRegx = Regex.Escape(strB);
			}

			if (strA != "" && Regex.IsMatch(strA, strRegx, regOptions))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Files are reset to white. Plain headers are reset and collapsed only if they are not
		/// already white. Folder and drive items are left as they are.
		/// </summary>
		private void UnMarkNode(TreeViewItem TheNode)
		{
			if (TheNode.GetType() == typeof(FileTreeViewItem))
			{
				((FileTreeViewItem)TheNode).Background = System.Windows.Media.Brushes.White;
			}
			else if (TheNode.GetType() == typeof(TreeViewItem))
			{
				if (TheNode.Background != System.Windows.Media.Brushes.White)
				{
					TheNode.Background = System.Windows.Media.Brushes.White;

					if (TheNode.IsExpanded)
					{
						TheNode.IsExpanded = false;
					}
				}
			}
		}

		/// <summary>
		/// Highlights a match and expands its parent so the match is visible. The match itself is
		/// expanded too if it has children. All four item types are handled the same way.
		/// </summary>
		private void MarkAsFound(TreeViewItem FoundNode)
		{
			TreeViewItem PNode;

			if (FoundNode.GetType() == typeof(FileTreeViewItem))
			{
				FoundNode.Background = System.Windows.Media.Brushes.LightBlue;

				PNode = FoundNode.Parent as TreeViewItem;

				if (PNode != null)
				{
					PNode.IsExpanded = true;
				}

				if (FoundNode.HasItems)
				{
					FoundNode.IsExpanded = true;
				}
				return;
			}
			else if (FoundNode.GetType() == typeof(TreeViewItem))
			{
				FoundNode.Background = System.Windows.Media.Brushes.LightBlue;

				PNode = FoundNode.Parent as TreeViewItem;

				if (PNode != null)
				{
					PNode.IsExpanded = true;
				}

				if (FoundNode.HasItems)
				{
					FoundNode.IsExpanded = true;
				}

				return;
			}
			else if (FoundNode.GetType() == typeof(FolderTreeViewItem))
			{
				FoundNode.Background = System.Windows.Media.Brushes.LightBlue;

				PNode = FoundNode.Parent as TreeViewItem;

				if (PNode != null)
				{
					PNode.IsExpanded = true;
				}

				if (FoundNode.HasItems)
				{
					FoundNode.IsExpanded = true;
				}

				return;
			}
			else if (FoundNode.GetType() == typeof(DriveTreeViewItem))
			{
				FoundNode.Background = System.Windows.Media.Brushes.LightBlue;

				PNode = FoundNode.Parent as TreeViewItem;

				if (PNode != null)
				{
					PNode.IsExpanded = true;
				}

				if (FoundNode.HasItems)
				{
					FoundNode.IsExpanded = true;
				}
			}
		}

		/// <summary>
		/// Stops at the first selected node found, since a TreeView holds at most one selected
		/// item. That node is deselected, reset to white and collapsed.
		/// </summary>
		private void DeselectNodes(List<TreeStructNew> TheList)
		{
			FileTreeViewItem mynode;
			FolderTreeViewItem fvnode;
			TreeViewItem tvnode;
			DriveTreeViewItem dvnode;

			foreach (TreeStructNew info in TheList)
			{
				if (info.Node.GetType() == typeof(FileTreeViewItem))
				{
					mynode = (FileTreeViewItem)info.Node;

					if (mynode.IsSelected)
					{
						mynode.IsSelected = false;
						mynode.Background = System.Windows.Media.Brushes.White;
						if (mynode.IsExpanded)
						{
							mynode.IsExpanded = false;
						}
						break;
					}
				}
				else if (info.Node.GetType() == typeof(TreeViewItem))
				{
					tvnode = (TreeViewItem)info.Node;

					if (tvnode.IsSelected)
					{
						tvnode.IsSelected = false;
						tvnode.Background = System.Windows.Media.Brushes.White;
						if (tvnode.IsExpanded)
						{
							tvnode.IsExpanded = false;
						}
						break;
					}
				}
				else if (info.Node.GetType() == typeof(FolderTreeViewItem))
				{
					fvnode = (FolderTreeViewItem)info.Node;

					if (fvnode.IsSelected)
					{
						fvnode.IsSelected = false;
						fvnode.Background = System.Windows.Media.Brushes.White;
						if (fvnode.IsExpanded)
						{
							fvnode.IsExpanded = false;
						}
						break;
					}
				}
				else if (info.Node.GetType() == typeof(DriveTreeViewItem))
				{
					dvnode = (DriveTreeViewItem)info.Node;

					if (dvnode.IsSelected)
					{
						dvnode.IsSelected = false;
						dvnode.Background = System.Windows.Media.Brushes.White;
						if (dvnode.IsExpanded)
						{
							dvnode.IsExpanded = false;
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Highlights the node, expands its whole subtree if it has children and scrolls it into
		/// view. IsSelected is not changed.
		/// </summary>
		private void SelectNode(TreeViewItem SelectedNode)
		{
			if (SelectedNode.GetType() == typeof(FileTreeViewItem))
			{
				FileTreeViewItem selectednode = (FileTreeViewItem)SelectedNode;

				selectednode.Background = System.Windows.Media.Brushes.LightBlue;

				if (selectednode.HasItems)
				{
					selectednode.ExpandSubtree();
				}

				selectednode.BringIntoView();

				return;
			}
			else if (SelectedNode.GetType() == typeof(FolderTreeViewItem))
			{
				FolderTreeViewItem selectednode = (FolderTreeViewItem)SelectedNode;

				selectednode.Background = System.Windows.Media.Brushes.LightBlue;

				if (selectednode.HasItems)
				{
					selectednode.ExpandSubtree();

				}

				selectednode.BringIntoView();

				return;
			}
			else if (SelectedNode.GetType() == typeof(TreeViewItem))
			{
				TreeViewItem selectednode = (FolderTreeViewItem)SelectedNode;

				selectednode.Background = System.Windows.Media.Brushes.LightBlue;

				if (selectednode.HasItems)
				{
					selectednode.ExpandSubtree();

				}

				selectednode.BringIntoView();

				return;
			}
			else if (SelectedNode.GetType() == typeof(DriveTreeViewItem))
			{
				DriveTreeViewItem selectednode = (DriveTreeViewItem)SelectedNode;

				selectednode.Background = System.Windows.Media.Brushes.LightBlue;

				if (selectednode.HasItems)
				{
					selectednode.ExpandSubtree();

				}

				selectednode.BringIntoView();
			}
		}

		/// <summary>
		/// Clears both collections and walks each top-level item's descendants. The top-level items
		/// themselves are not added. The list is then refilled from the dictionary values.
		/// </summary>
		private void PopulateDictionary(Dictionary<string,TreeStructNew> thedict, List<TreeStructNew> thelist, TreeView thetree)
		{
			thedict.Clear();
			thelist.Clear();

			if (thetree != null && thetree.Items.Count > 0)
			{
				foreach (TreeViewItem Libraries in thetree.Items)
				{
					RecursiveBuildDictionary(thedict, Libraries);
				}
			}

			thelist.AddRange(thedict.Values);
		}

		/// <summary>
		/// Number is the dictionary size at creation time, so records are numbered 0, 1, 2 in visit
		/// order. A duplicate Name makes Dictionary.Add throw. That record is logged, reported and
		/// dropped, and the walk continues into the item's children.
		/// </summary>
		private void RecursiveBuildDictionary(Dictionary<string,TreeStructNew> dictionary, TreeViewItem treeViewItem)
        {
			foreach (TreeViewItem item in treeViewItem.Items)
			{
				TreeStructNew newstruct = new TreeStructNew();
				bool result = false;

				if (item.GetType() == typeof(FileTreeViewItem))
				{
					FileTreeViewItem fnode = (FileTreeViewItem)item;
					newstruct.Name = item.Name;
					newstruct.TheText = fnode.TheText;
					newstruct.TheIdent = fnode.Ident;
					newstruct.PanelName = fnode.PanelName;
					newstruct.Node = fnode;
					newstruct.Number = dictionary.Count;

					result = true;
				}
				else if (item.GetType() == typeof(TreeViewItem))
				{
					TreeViewItem node = item;
					newstruct.Name = item.Name;
					newstruct.TheText = node.Header.ToString();
					newstruct.TheIdent = "";
					newstruct.PanelName = "";
					newstruct.Node = node;
					newstruct.Number = dictionary.Count;

					result = true;
				}
				else if (item.GetType() == typeof(FolderTreeViewItem))
				{
					FolderTreeViewItem dvnode = (FolderTreeViewItem)item;
					newstruct.Name = item.Name;
					newstruct.TheText = dvnode.TheText;
					newstruct.TheIdent = "";
					newstruct.PanelName = "";
					newstruct.Node = dvnode;
					newstruct.Number = dictionary.Count;

					result = true;
				}
				else if (item.GetType() == typeof(DriveTreeViewItem))
				{
					DriveTreeViewItem dvnode = (DriveTreeViewItem)item;
					newstruct.Name = item.Name;
					newstruct.TheText = dvnode.TheDrive;
					newstruct.TheIdent = "";
					newstruct.PanelName = "";
					newstruct.Node = dvnode;
					newstruct.Number = dictionary.Count;

					result = true;
				}

				if (result)
				{
					try
					{
						dictionary.Add(item.Name, newstruct);
					}
					catch (Exception ex)
					{
						Helpers.WriteErrorLog(ex,"");
						new ModalDialog("Failed to add node " + item.Name + " " + ex.Message, Properties.Resources.ErrorMessage_000);
					}
				}

				if (item.HasItems)
				{
					RecursiveBuildDictionary(dictionary, item);
				}
			}
		}

		/// <summary>
		/// Same teardown-then-cancel sequence as CancelButton_Click.
		/// </summary>
		private void Close_Dialog(object sender, MouseButtonEventArgs e)
		{
			CloseRequested();

			if (onCancel != null)
			{
				onCancel(this);
			}
		}

		/// <summary>
		/// Enter only enables OK here and does not press it.
		/// </summary>
		private void NewConfigName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				OkButton.IsEnabled = true;
			}
		}

		/// <summary>
		/// OK is enabled only for a non-empty name without invalid file-name characters.
		/// </summary>
		private void NewConfigName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (NewConfigName.Text.Length == 0)
			{
				OkButton.IsEnabled = false;
			}
			else if (NewConfigName.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				OkButton.IsEnabled = false;
			}
			else
			{
				OkButton.IsEnabled = true;
			}
		}

		/// <summary>
		/// The configuration is notified before each dialog opens and again after it closes. Open
		/// and SaveConfig start in FilePath, or "." when it is empty. A confirmed dialog raises
		/// onOK with FullyQualifiedPath. Other modes do nothing.
		/// </summary>
		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			TargetConfiguration.CloseNotification(null);

			switch (Mode)
			{
				case BrowserMode.Open:
					// Displays an OpenFileDialog so the user can select a configuration file.
					System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog
					{
						Filter = "SCZ files (*.SCZ)|*.SCZ",

						FilterIndex = 0,

						RestoreDirectory = true
					};
					if (FilePath == null || FilePath.Length == 0)
					{
						openFileDialog1.InitialDirectory = ".";
					}
					else
					{
						openFileDialog1.InitialDirectory = FilePath;
					}

					if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						TargetConfiguration.CloseNotification(null);

						if (onOK != null)
						{
                            onOK(this, FullyQualifiedPath);
						}
					}
					TargetConfiguration.CloseNotification(null);
					break;
				case BrowserMode.SaveConfig:
					// Displays a SaveFileDialog so the user can save the configuration
					System.Windows.Forms.SaveFileDialog saveFileDialog2 = new System.Windows.Forms.SaveFileDialog
					{
						Filter = "SCZ files (*.SCZ)|*.SCZ",

						FilterIndex = 0
					};
					if (FilePath == null || FilePath.Length == 0)
					{
						saveFileDialog2.InitialDirectory = ".";
					}
					else
					{
						saveFileDialog2.InitialDirectory = FilePath;
					}

					// If the configuration name is known, use it
					if (TargetConfiguration.ConfigFilename != null)
					{
						// The suggested name reuses the current configuration name with the
						// project type's extension. Without one, it falls back to the new-project
						// label with the same extension.
						saveFileDialog2.FileName = Path.GetFileNameWithoutExtension(TargetConfiguration.ConfigFilename) + "." + TargetConfiguration.FileExtensions[(int)TargetConfiguration.TheProjectType];
					}
					else
					{
						saveFileDialog2.FileName = Properties.Resources.PageLabel_NewProject + "." + TargetConfiguration.FileExtensions[(int)TargetConfiguration.TheProjectType];
					}

					saveFileDialog2.DefaultExt = TargetConfiguration.FileExtensions[(int)TargetConfiguration.TheProjectType];

					saveFileDialog2.RestoreDirectory = true;
					if (saveFileDialog2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						TargetConfiguration.CloseNotification(null);
						_ProjectName = saveFileDialog2.FileName;

						if (onOK != null)
						{
                            onOK(this, FullyQualifiedPath);
						}
					}
					TargetConfiguration.CloseNotification(null);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each click refreshes the breadcrumb, then alternates the box between the full path and
		/// the breadcrumb. For example, the first click shows "C:\Data\" and the next shows "Local
		/// Disk (C:\) &gt; Data &gt; " again.
		/// </summary>
		private void CombinedName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			SetCombinedName();

			if (!toggle_combinedname)
			{
				CombinedName.Text = FullyQualifiedPath;
				toggle_combinedname = true;
				return;
			}
			SetCombinedName();
			toggle_combinedname = false;
		}

		/// <summary>
		/// A click on the left tree clears the start path, so later rebuilds and lazy loads stop
		/// auto-selecting nodes along it.
		/// </summary>
		private void DriveTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender.GetType() == typeof(TreeView))
			{
				_StartFilePath = "";
			}
		}
	}
}
