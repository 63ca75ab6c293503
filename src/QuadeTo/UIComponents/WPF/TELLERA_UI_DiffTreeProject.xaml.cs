/*
 * Builds a lazily filled WPF tree of the user's and public document folders and opens a
 * configuration file when one is double-clicked. SetConfiguration must run first: it stores the
 * Configuration that every other method reads, builds the top levels, subscribes the selection
 * handler and selects the node matching the configuration's FilePath. Selecting a folder node runs
 * the handler, which rebuilds that node's children from disk as subfolders and files with the
 * configuration extension. Double-clicking a file asks about unsaved changes, loads it and updates
 * the configuration's path, file and project names.
 */
using System;  using System.Windows;  using System.Windows.Controls;  using System.Windows.Input;  using System.IO;  using System.Linq;  using System.Collections.Generic;  using TorraRel;  namespace QuadeTo.UIComponents.WPF {
/// <summary>
/// Interaction logic for TELLERA_UI_DiffTreeProject.xaml
/// </summary>
public partial class TELLERA_UI_DiffTreeProject : UserControl
{
	Configuration TargetConfiguration;
	
	// Project Names
	string _FileName = "";
	string _Path = "";
	string _ProjectName = "";
	string _currentProject = "";
	public string ProjectName { get { return _ProjectName; } }
	/// <summary>
	/// Appended directly to UserDocumentsPath, so a non-empty value needs its own leading
	/// backslash, and it only takes effect if set before SetConfiguration.
	/// </summary>
	public string ThePath { get { return _Path; } set { _Path = value; } }
	public string FileName { get { return _FileName; } }
	/// <summary>
	/// Running counter giving each created node a distinct Name of the form Node_N; it is never
	/// reset, so names stay distinct across repeated builds.
	/// </summary>
	public int node_number;
	
	public TELLERA_UI_DiffTreeProject()
	{
		InitializeComponent();
	}
	
	public void SetConfiguration(Configuration RequiredProject)
	{
		TargetConfiguration = RequiredProject;
		
		_currentProject = TargetConfiguration.ProjectName;
		_FileName = TargetConfiguration.ConfigFilename;
		FolderTreeViewItem TreeViewNode = null;
		string[] LogDisks = System.Environment.GetLogicalDrives();
		
		// Get default path
		string prPath;
		
		// GetPathRoot gives a root such as C:\, the same form GetLogicalDrives returns, so the
		// drive loop below builds the tree only for the ready drive holding UserDocumentsPath; if
		// none matches, the tree is left as it was and nothing is selected.
		string rootDrive = Path.GetPathRoot(TargetConfiguration.UserDocumentsPath);
		
		if (_Path == "")
		{
			prPath = TargetConfiguration.UserDocumentsPath + @"\SmartCell Projects\Projects";
		}
		else
		{
			prPath = TargetConfiguration.UserDocumentsPath + _Path;
		}
		
		TheProjectTree.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(TheProjectTree_SelectedItemChanged);
		foreach(string LogDisk in LogDisks)
		{
			DriveInfo DrInfo = new DriveInfo(LogDisk);
			
			
			if(DrInfo.IsReady && LogDisk == rootDrive)
			{
				DirectoryInfo info = new DirectoryInfo(prPath);
				// GetDirectories throws if prPath does not exist, so that folder must be present.
				DirectoryInfo[] Directories = info.GetDirectories();
				
				
				if(TheProjectTree.HasItems)
				{
					TheProjectTree.Items.Clear();
				}
				
				
				// Tree shape is Libraries > Documents > My Documents and Public Documents;
				// Libraries and Documents get no TheFolder, so selecting them loads nothing.
				FolderTreeViewItem rootNode = new FolderTreeViewItem() { FontSize = 12.0, TheText = "Libraries" };
				rootNode.Name = "Node_" + node_number++;
				
				FolderTreeViewItem treeRoot = rootNode;
				FolderTreeViewItem docRoot = new FolderTreeViewItem() { FontSize = 12.0, TheText = "Documents" };
				docRoot.Name = "Node_" + node_number++;
				
				FolderTreeViewItem personalRoot = new FolderTreeViewItem() { TheFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal), FontSize = 12.0, TheText = "My Documents" };
				personalRoot.Name = "Node_" + node_number++;
				//persoanl items
				DirectoryInfo personalDI = new DirectoryInfo(TargetConfiguration.UserDocumentsPath);
				// Hidden and system folders and the three named folders are left out; the same
				// filter is applied at each folder listing in this file.
				var personalDirs = personalDI.GetDirectories().Where(dir => (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (dir.Attributes & FileAttributes.System) != FileAttributes.System && dir.Name != "Diagnostics" && dir.Name != "Image Files" && dir.Name != "Maps").ToArray();
				
				
				
				
				foreach(DirectoryInfo folder in personalDirs)
				{
					FolderTreeViewItem fil = new FolderTreeViewItem() { FontSize = 12.0, TheText = folder.Name };
					fil.Name = "Node_" + node_number++;
					fil.TheFolder = folder.FullName;
					fil.TheTree = TheProjectTree;
					FolderTreeViewItem fldItem = fil;
					
					// The projects folder is filled two levels deep at once so the project folder
					// equal to FilePath can be found and selected without waiting for a selection
					// to load it.
					if(folder.Name == "SmartCell Projects")
					{
						DirectoryInfo[] DirChildren;
						DirChildren = folder.GetDirectories();
						
						foreach(DirectoryInfo TheFolder in DirChildren)
						{
							if(TheFolder.Name == "Projects")
							{
								DirectoryInfo prInfo = new DirectoryInfo(TheFolder.FullName);
								DirectoryInfo[] prDirs = prInfo.GetDirectories();
								FolderTreeViewItem prNode = new FolderTreeViewItem() { FontSize = 12.0, TheText = "Projects" };
								prNode.Name = "Node_" + node_number++;
								FolderTreeViewItem RootNodejr = prNode;
								foreach(DirectoryInfo Folder in prDirs)
								{
									FolderTreeViewItem fi = new FolderTreeViewItem() { FontSize = 12.0, TheText = Folder.Name };
									fi.Name = "Node_" + node_number++;
									fi.TheFolder = Folder.FullName;
									fi.TheTree = TheProjectTree;
									FolderTreeViewItem fi_node = fi;
									RootNodejr.Items.Add(fi_node);
									
									if(fi_node.TheFolder == TargetConfiguration.FilePath)
									{
										TreeViewNode = fi_node;
									}
								}
								fldItem.Items.Add(RootNodejr);
							}
						}
					}
					personalRoot.Items.Add(fldItem);
					
					// Substring fallback when nothing is chosen yet: with FilePath
					// D:\Docs\Work\Alpha, the folder D:\Docs\Work matches, and later folders no
					// longer replace it through this test.
					if(TreeViewNode == null && TargetConfiguration.FilePath.Contains(fldItem.TheFolder))
					{
						TreeViewNode = fldItem;
					}
				}
				
				
				docRoot.Items.Add(personalRoot);
				
				FolderTreeViewItem pubRoot = new FolderTreeViewItem() { TheFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), FontSize = 12.0, TheText = "Public Documents" };
				pubRoot.Name = "Node_" + node_number++;
				pubRoot.Focusable = true;
				
				//public items
				DirectoryInfo publicDI = new DirectoryInfo(TargetConfiguration.PublicDocumentsPath);
				var publicDirs = publicDI.GetDirectories().Where(dir => (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (dir.Attributes & FileAttributes.System) != FileAttributes.System && dir.Name != "Diagnostics" && dir.Name != "Image Files" && dir.Name != "Maps").ToArray();
				
				foreach(DirectoryInfo folder in publicDirs)
				{
					FolderTreeViewItem fil1 = new FolderTreeViewItem() { FontSize = 12.0, TheText = folder.Name };
					fil1.Name = "Node_" + node_number++;
					fil1.TheFolder = folder.FullName;
					fil1.TheTree = TheProjectTree;
					FolderTreeViewItem fldItem1 = fil1;
					
					// Only the first public folder contained in FilePath gets its subfolders
					// listed; its first subfolder contained in FilePath is chosen, or the folder
					// itself when none is.
					if(TreeViewNode == null && TargetConfiguration.FilePath.Contains(fldItem1.TheFolder))
					{
						DirectoryInfo di = new DirectoryInfo(fldItem1.TheFolder);
						var subflds = di.GetDirectories().Where(dir => (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (dir.Attributes & FileAttributes.System) != FileAttributes.System && dir.Name != "Diagnostics" && dir.Name != "Image Files" && dir.Name != "Maps").ToArray();
						foreach(DirectoryInfo subfldr in subflds)
						{
							FolderTreeViewItem fil2 = new FolderTreeViewItem() { FontSize = 12.0, TheText = subfldr.Name };
							fil2.Name = "Node_" + node_number++;
							fil2.TheFolder = subfldr.FullName;
							fil2.TheTree = TheProjectTree;
							FolderTreeViewItem fldItem2 = fil2;
							
							fldItem1.Items.Add(fldItem2);
							if(TreeViewNode == null && TargetConfiguration.FilePath.Contains(fldItem2.TheFolder))
							{
								TreeViewNode = fldItem2;
							}
						}
						if(TreeViewNode == null)
						{
							TreeViewNode = fldItem1;
						}
					}
					pubRoot.Items.Add(fldItem1);
				}
				docRoot.Items.Add(pubRoot);
				
				treeRoot.Items.Add(docRoot);
				TheProjectTree.Items.Add(treeRoot);
			}
		}
		
		if(TreeViewNode != null)
		{
			TreeViewNode.IsExpanded = true;
			TreeViewNode.IsSelected = true;
			// Selecting raises SelectedItemChanged, which loads the node's children; the loop then
			// expands each FolderTreeViewItem ancestor and stops at the first parent of another
			// type, the TreeView itself.
			while(TreeViewNode.Parent.GetType() == typeof(FolderTreeViewItem))
			{
				TreeViewNode = (FolderTreeViewItem)TreeViewNode.Parent;
				TreeViewNode.IsExpanded = true;
			}
		}
	}
	
	
	/// <summary>
	/// Rebuilds the selected folder node's children from disk on every selection, then selects the
	/// configuration's folder or file if it is among the new children.
	/// </summary>
	private void TheProjectTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	{
		string txtParent = "";
		object tSel = TheProjectTree.SelectedItem;
		FolderTreeViewItem TargetNode = null;
		FileTreeViewItem BaseFile = null;
		
		SELTETIA.UiServices.SetBusyState();
		
		if(TheProjectTree.SelectedItem != null)
		{
			// Exact type comparisons: subclasses of these types and FileTreeViewItem leave
			// txtParent empty, so nothing is loaded for them.
			if(TheProjectTree.SelectedItem.GetType() == typeof(TreeViewItem))
			{
				txtParent = ((TreeViewItem)TheProjectTree.SelectedItem).Header.ToString();
			}
			else if(TheProjectTree.SelectedItem.GetType() == typeof(DriveTreeViewItem))
			{
				txtParent = ((DriveTreeViewItem)TheProjectTree.SelectedItem).TheDrive;
			}
			else if(TheProjectTree.SelectedItem.GetType() == typeof(FolderTreeViewItem))
			{
				txtParent = ((FolderTreeViewItem)TheProjectTree.SelectedItem).TheFolder;
			}
		}
		
		if(txtParent != "" && tSel != null && tSel.GetType() == typeof(FolderTreeViewItem))
		{
			FolderTreeViewItem tive = (FolderTreeViewItem)tSel;
			// Grouping nodes built without a folder path, such as Projects, keep the children they
			// were built with.
			if(tive.TheFolder == null || tive.TheFolder == "")
			{
				return;
			}
			DirectoryInfo info = new DirectoryInfo(tive.TheFolder);
			DirectoryInfo[] Directories = info.GetDirectories();
			FileInfo[] Files = info.GetFiles();
			
			var prDirs = Directories.Where(dir => (dir.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (dir.Attributes & FileAttributes.System) != FileAttributes.System && dir.Name != "Diagnostics" && dir.Name != "Image Files" && dir.Name != "Maps").ToArray();
			string ext = new FileType(FileTypes.Configurationdata).ExtensionLabel.ToUpper();
			// The extension test ignores case. FileInfo.Extension includes the dot, so
			// ExtensionLabel must include it too, or no file is listed.
			var prFiles = Files.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (file.Attributes & FileAttributes.System) != FileAttributes.System && file.Extension.ToUpper() == ext).ToArray();
			
			// When the folder has no visible subfolder and no matching file, the existing children
			// are kept rather than cleared.
			if(prDirs.Count() > 0 || prFiles.Count() > 0)
			{
				if(tive.HasItems)
				{
					tive.Items.Clear();
				}
				
				foreach(DirectoryInfo Folder in prDirs)
				{
					FolderTreeViewItem fi = new FolderTreeViewItem() { FontSize = 12.0, TheText = Folder.Name };
					fi.Name = "Node_" + node_number++;
					fi.TheFolder = Folder.FullName;
					fi.TheTree = TheProjectTree;
					FolderTreeViewItem fi_node = fi;
					
					
					// Same two-level filling as in SetConfiguration; other folders match FilePath
					// only by exact equality here, not by substring.
					if(Folder.Name == "SmartCell Projects")
					{
						DirectoryInfo[] DirChildren;
						DirChildren = Folder.GetDirectories();
						
						foreach(DirectoryInfo TheFolder in DirChildren)
						{
							if(TheFolder.Name == "Projects")
							{
								DirectoryInfo prInfo = new DirectoryInfo(TheFolder.FullName);
								DirectoryInfo[] prDirs2 = prInfo.GetDirectories();
								FolderTreeViewItem RootNodeProject = new FolderTreeViewItem() { FontSize = 12.0, TheText = "Projects" };
								RootNodeProject.Name = "Node_" + node_number++;
								FolderTreeViewItem RootNodejr = RootNodeProject;
								foreach(DirectoryInfo prFolder in prDirs2)
								{
									FolderTreeViewItem fi2 = new FolderTreeViewItem() { FontSize = 12.0, TheText = prFolder.Name };
									fi2.Name = "Node_" + node_number++;
									fi2.TheFolder = prFolder.FullName;
									fi2.TheTree = TheProjectTree;
									FolderTreeViewItem fi_node2 = fi2;
									RootNodejr.Items.Add(fi_node2);
									if(fi_node2.TheFolder == TargetConfiguration.FilePath && TargetNode == null)
									{
										TargetNode = fi_node2;
									}
								}
								fi_node.Items.Add(RootNodejr);
							}
						}
					}
					else
					{
						if(TargetConfiguration.FilePath.Equals(fi_node.TheFolder) && TargetNode == null)
						{
							TargetNode = fi_node;
						}
					}
					tive.Items.Add(fi_node);
				}
				
				
				foreach(FileInfo fi in prFiles)
				{
					FileTreeViewItem fil = new FileTreeViewItem(0.0) { TheFile = fi, TheText = Path.GetFileNameWithoutExtension(fi.Name), Height=22.0, FontSize=12.0 };
					fil.Name = "Node_" + node_number++;
					FileTreeViewItem fil_node = fil;
					string fname = fi.FullName;
					
					// LoadCIEDetail fills _Ident and _PanelName through ref arguments; they form
					// the tooltip, so ident 7 and panel Main show as 7: Main.
					TargetConfiguration.LoadCIEDetail(fname, ref fil_node._Ident, ref fil_node._PanelName );
					fil_node.MouseDoubleClick += new MouseButtonEventHandler(fi_node_MouseDoubleClick);
					
					fil_node.ToolTip = fil_node._Ident + ": " + fil_node._PanelName;
					tive.Items.Add(fil_node);
					// Rebuilds the configured file's full path by joining FilePath and
					// ConfigFilename with a backslash, so this only matches when FilePath has no
					// trailing backslash.
					if(fil_node.TheFile.FullName == (TargetConfiguration.FilePath + @"\" + TargetConfiguration.ConfigFilename))
					{
						BaseFile = fil_node;
					}
				}
				tive.IsExpanded = true;
			}
		}
		
		if(TargetNode != null)
		{
			TargetNode.IsSelected = true;
			TargetNode.BringIntoView();
		}
		
		// BaseFile is selected after TargetNode, so when both are found the file ends up selected;
		// each selection reruns this handler, which loads nothing for a file node.
		if(BaseFile != null)
		{
			BaseFile.IsSelected = true;
			BaseFile.BringIntoView();
		}
	}
	
	/// <summary>
	/// Adds a node for each visible configuration file directly inside dirInfo, wired with the same
	/// tooltip and double-click handler as in the selection handler.
	/// </summary>
	private void AddSCZFilesToNode(DirectoryInfo dirInfo, ref FolderTreeViewItem AddToNode)
	{
		FileInfo[] lFiles = dirInfo.GetFiles();
		string ext = new FileType(FileTypes.Configurationdata).ExtensionLabel.ToUpper();
		var files = lFiles.Where(file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (file.Attributes & FileAttributes.System) != FileAttributes.System && file.Extension.ToUpper() == ext).ToArray();
		foreach(FileInfo fi in files)
		{
			FileTreeViewItem fil = new FileTreeViewItem(0.0) { TheFile = fi, TheText = Path.GetFileNameWithoutExtension(fi.Name), Height=22.0, FontSize=12.0 };
			fil.Name = "Node_" + node_number++;
			FileTreeViewItem fil_node = fil;
			string fname = fi.FullName;
			
			TargetConfiguration.LoadCIEDetail(fname, ref fil_node._Ident, ref fil_node._PanelName );
			fil_node.MouseDoubleClick += new MouseButtonEventHandler(fi_node_MouseDoubleClick);
			
			fil_node.ToolTip = fil_node._Ident + ": " + fil_node._PanelName;
			AddToNode.Items.Add(fil_node);
		}
	}
	private void fi_node_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		
		if(sender.GetType() == typeof(FileTreeViewItem))
		{
			_ProjectName = ((FileTreeViewItem)sender).TheFile.FullName;
			// Yes saves first, Cancel abandons the open, and any other answer continues without
			// saving.
			switch(TargetConfiguration.CheckIfSaveRequired())
			{
				case MessageBoxResult.Yes:
					TargetConfiguration.SaveConfig();
					break;
				case MessageBoxResult.Cancel:
					return;
			}
			// The configuration fields change only when LoadStandard reports success, so a failed
			// load keeps the previous path and names.
			if(TargetConfiguration.LoadStandard(_ProjectName))
			{
				TargetConfiguration.SetDirtyFlag(false);
				TargetConfiguration.FilePath = Path.GetDirectoryName(_ProjectName);
				TargetConfiguration.ConfigFilename = Path.GetFileName(_ProjectName);
				string [] sprj = _ProjectName.Split('\\');
				// The project name is the file's parent folder: splitting D:\Work\Alpha\Site1 on
				// backslashes gives D:, Work, Alpha, Site1, and the second-last part, Alpha, is
				// taken.
				TargetConfiguration.ProjectName = sprj[sprj.Count() - 2];
				Form1.TheForm1.EnableView(new TELLERAConfigTree());
				Form1.TheForm1.SetTitle(TargetConfiguration.ProjectName, TargetConfiguration.ConfigFilename, TargetConfiguration.IsDirty);
			}
			
		}
	}
	
}
}
