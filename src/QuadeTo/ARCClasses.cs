using System;
using System.Collections.Generic;
using SELTETIA;
using System.Windows;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.IO;

namespace QuadeTo
{
	/// <summary>
	/// ARCType ist das eigentliche Objekt für die Alarmreceiving-Center
	/// </summary>
	public class ARCType
	{
		/// <summary>
		/// Der Name des ARCs
		/// </summary>
		private string _Name;
		public string Name
		{
			get 
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		/// <summary>
		/// Um welchen ARC geht es, damit wird er erkannt
		/// </summary>
		private int _Number;
		public int Number
		{
			get
			{
				return _Number;
			}
			set
			{
				_Number = value;
			}
		}

		/// <summary>
		/// In welcher Reihenfolge
		/// </summary>
		private int _Sorting;
		public int Sorting
		{
			get
			{
				return _Sorting;
			}
			set
			{
				_Sorting = value;
			}
		}

		/// <summary>
		/// How much spacing in the list box control
		/// </summary>
		private int _RowHeight = 25;
		public int RowHeight
		{
			get
			{
				return _RowHeight;
			}
			set
			{
				_RowHeight = value;
			}
		}
		
		/// <summary>
		/// Default Report Pattern
		/// </summary>
		private string _DefaultReport;
		public string DefaultReport
		{
			get 
			{
				return _DefaultReport;
			}
			set
			{
				_DefaultReport = value;
			}
		}

		/// <summary>
		/// Default Into Fire Pattern
		/// </summary>
		private string _DefaultIntoFire;
		public string DefaultIntoFire
		{
			get
			{
				return _DefaultIntoFire;
			}
			set
			{
				_DefaultIntoFire = value;
			}
		}

		/// <summary>
		/// Default into Fault Pattern
		/// </summary>
		private string _DefaultIntoFault;
		public string DefaultIntoFault
		{
			get
			{
				return _DefaultIntoFault;
			}
			set
			{
				_DefaultIntoFault = value;
			}
		}

		/// <summary>
		/// The options of the reports to the ARC, ticked in the ARC options editor
		/// </summary>
		public bool ARCSendZoneNumber { get; set; }
		public bool ARCLeadingZerosOnZoneNumber { get; set; }
		public bool ARCUse4DigitZoneNumber { get; set; }
		public bool ARCSendPointNumber { get; set; }
		public bool ARCLeadingZerosOnPointNumber { get; set; }
		public bool ARCUse4DigitPointNumber { get; set; }
		public bool ARCAsteriskAfterPointNumber { get; set; }
		public bool ARCSendZoneText { get; set; }
		public bool ARCSendDeviceText { get; set; }

		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public ARCType()
		{
			Name = "Not Used";
			Number = 3;
			Sorting = 1;
		}
		/// <summary>
		/// Konstruktor mit Name und Nummer
		/// </summary>
		/// <param name="name">Name des ARCs</param>
		/// <param name="number">Nummer des ARCs</param>
		public ARCType(string name, int number)
		{
			Name = name;
			Number = number;
		}

		/// <summary>
		/// Konstruktor mit Name und Nummer
		/// </summary>
		/// <param name="name">Name des ARCs</param>
		/// <param name="number">Nummer des ARCs</param>
		public ARCType(string name, int number, int sorting)
		{
			Name = name;
			Number = number;
			Sorting = sorting;
		}

		#region equals operators

		/// <summary>
		/// == Bediener um zwei ARCs anhand der Nummer und des Namen zu überprüfen
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public static bool operator ==(ARCType lhs, ARCType rhs)
		{
			bool eq = false;
			// Only Name and Number are compared, not Sorting or the default patterns. A null on
			// either side, even on both, gives false.
			if (((Object)lhs != null) && ((Object)rhs != null) && (lhs.Name == rhs.Name) && (lhs.Number == rhs.Number))
			{
				eq = true;
			}
			return eq;
		}
		/// <summary>
		/// != Bediener um zwei ARCs anhand der Nummer und des Namen zu überprüfen
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		public static bool operator !=(ARCType lhs, ARCType rhs)
		{
			// This returns true whenever either side is null, so it is the exact negation of ==.
			if (((Object)lhs == null) || ((Object)rhs == null))
			{
				return true;
			}
			else
			{
				if ((lhs.Name != rhs.Name) || (lhs.Number != rhs.Number))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hashcode ausdeklarieren
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Equals and GetHashCode keep reference identity. So List.Contains, IndexOf and
			// dictionary keys match the same instance only, not by Name and Number as == does.
			return base.GetHashCode();
		}
		/// <summary>
		/// Equals explizit deklarieren
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		#endregion
	}

	/// <summary>
	/// Sammlung von ARCType
	/// </summary>
	public class ARCNames
	{
		/// <summary>
		/// Liste der verfügbaren ARCs
		/// </summary>
		public List<ARCType> AvailableARCs
		{
			get
			{
				return _AvailableARCs;
			}
			set
			{
				_AvailableARCs = value;
			}
		}
		private List<ARCType> _AvailableARCs = new List<ARCType>();

		/// <summary>
		/// Konstruktor der ARCNames, aufgeteilt in die oberen Methoden
		/// </summary>
		public ARCNames()
		{
			LoadARCNames();
		}

		/// <summary>
		/// Die .xml Datei Einlesen
		/// </summary>
		private void LoadARCNames()
		{
			string FullResourceFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/Resources\ARCSettings.xml";

			_AvailableARCs = new List<ARCType>();

			try
			{
				using (XmlTextReader xmlDoc = new XmlTextReader(FullResourceFilePath))
				{
				// With no resolver, external DTDs and entities are never fetched.
				xmlDoc.XmlResolver = null;
				while (xmlDoc.Read())
				{
					// End tags named ARC match here too. They have no attributes, so Name stays
					// empty and they are skipped.
					if (xmlDoc.Name == "ARC")
					{
						string tmpStr;
						string _Name = "";
						int _Number = NumericConstant.MINUS_ONE;
						int _SorIndex = NumericConstant.MINUS_ONE;
						tmpStr = xmlDoc.GetAttribute("Name");
						if (tmpStr != null)
						{
							_Name = tmpStr;
						}
						tmpStr = xmlDoc.GetAttribute("Number");
						if (tmpStr != null)
						{
							int.TryParse(tmpStr, out _Number);
						}
						tmpStr = xmlDoc.GetAttribute("SortIndex");
						if (tmpStr != null)
						{
							int.TryParse(tmpStr, out _SorIndex);
						}
						// An entry is kept only with a non-empty Name and with Number and
						// SortIndex given and not −1. The default patterns are optional and stay
						// null when absent.
						if (_Name != "" && _Number != NumericConstant.MINUS_ONE && _SorIndex != NumericConstant.MINUS_ONE)
						{
							ARCType tmpARC = new ARCType(_Name, _Number, _SorIndex);

							tmpStr = xmlDoc.GetAttribute("DefaultReportString");
							if (tmpStr != null)
							{
								tmpARC.DefaultReport = tmpStr;
							}

							tmpStr = xmlDoc.GetAttribute("DefaultIntoAlarm");
							if (tmpStr != null)
							{
								tmpARC.DefaultIntoFire = tmpStr;
							}

							tmpStr = xmlDoc.GetAttribute("DefaultIntoFault");
							if (tmpStr != null)
							{
								tmpARC.DefaultIntoFault = tmpStr;
							}
							tmpARC.ARCSendZoneNumber = xmlDoc.GetAttribute("ARCSendZoneNumber") == bool.TrueString;
							tmpARC.ARCLeadingZerosOnZoneNumber = xmlDoc.GetAttribute("ARCLeadingZerosOnZoneNumber") == bool.TrueString;
							tmpARC.ARCUse4DigitZoneNumber = xmlDoc.GetAttribute("ARCUse4DigitZoneNumber") == bool.TrueString;
							tmpARC.ARCSendPointNumber = xmlDoc.GetAttribute("ARCSendPointNumber") == bool.TrueString;
							tmpARC.ARCLeadingZerosOnPointNumber = xmlDoc.GetAttribute("ARCLeadingZerosOnPointNumber") == bool.TrueString;
							tmpARC.ARCUse4DigitPointNumber = xmlDoc.GetAttribute("ARCUse4DigitPointNumber") == bool.TrueString;
							tmpARC.ARCAsteriskAfterPointNumber = xmlDoc.GetAttribute("ARCAsteriskAfterPointNumber") == bool.TrueString;
							tmpARC.ARCSendZoneText = xmlDoc.GetAttribute("ARCSendZoneText") == bool.TrueString;
							tmpARC.ARCSendDeviceText = xmlDoc.GetAttribute("ARCSendDeviceText") == bool.TrueString;
							_AvailableARCs.Add(tmpARC);
						}
					}
				}
				}

			}
			catch (Exception ex)
			{
				// The list was cleared before reading, so after an error it keeps only the entries
				// read up to that point.
				Helpers.WriteErrorLog(ex, "");
				ModalDialog md = new ModalDialog(Properties.Resources.ErrorMessage_000 + "\n" + ex.Message, Properties.Resources.ErrorMessage_000);
			}
		}

		/// <summary>
		/// Die .xml Datei sichern (Mit Backup)
		/// </summary>
		public void SaveARCNames()
		{
			string FullResourceDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string FullResourceFilePath = FullResourceDirectory + @"/Resources\ARCSettings.xml";
			string BackupResourceFilePath = FullResourceDirectory + @"/Resources\ARCSettings.bak";

			try
			{
				// The settings file must already exist. Otherwise ReadAllText throws before
				// anything is deleted and nothing is saved.
				string _fileContent = File.ReadAllText(FullResourceFilePath);
				File.Delete(BackupResourceFilePath);
				File.WriteAllText(BackupResourceFilePath, _fileContent);
				// From here until Close, the previous content exists only in the .bak file.
				File.Delete(FullResourceFilePath);

				XmlTextWriter xmlDoc = new XmlTextWriter(FullResourceFilePath, null);
				xmlDoc.Formatting = Formatting.Indented;
				xmlDoc.WriteStartElement("Settings");
				foreach (ARCType _arctype in AvailableARCs)
				{
					xmlDoc.WriteStartElement("ARC");
					xmlDoc.WriteAttributeString("Name", _arctype.Name);
					xmlDoc.WriteAttributeString("Number", _arctype.Number.ToString());
					xmlDoc.WriteAttributeString("SortIndex", _arctype.Sorting.ToString());
					// Entries numbered 999 or higher are written without pattern attributes, so
					// those stay null after reloading.
					if (_arctype.Number < 999)
					{
						xmlDoc.WriteAttributeString("DefaultReportString", _arctype.DefaultReport);
						xmlDoc.WriteAttributeString("DefaultIntoAlarm", _arctype.DefaultIntoFire);
						xmlDoc.WriteAttributeString("DefaultIntoFault", _arctype.DefaultIntoFault);
					}
					xmlDoc.WriteAttributeString("ARCSendZoneNumber", _arctype.ARCSendZoneNumber.ToString());
					xmlDoc.WriteAttributeString("ARCLeadingZerosOnZoneNumber", _arctype.ARCLeadingZerosOnZoneNumber.ToString());
					xmlDoc.WriteAttributeString("ARCUse4DigitZoneNumber", _arctype.ARCUse4DigitZoneNumber.ToString());
					xmlDoc.WriteAttributeString("ARCSendPointNumber", _arctype.ARCSendPointNumber.ToString());
					xmlDoc.WriteAttributeString("ARCLeadingZerosOnPointNumber", _arctype.ARCLeadingZerosOnPointNumber.ToString());
					xmlDoc.WriteAttributeString("ARCUse4DigitPointNumber", _arctype.ARCUse4DigitPointNumber.ToString());
					xmlDoc.WriteAttributeString("ARCAsteriskAfterPointNumber", _arctype.ARCAsteriskAfterPointNumber.ToString());
					xmlDoc.WriteAttributeString("ARCSendZoneText", _arctype.ARCSendZoneText.ToString());
					xmlDoc.WriteAttributeString("ARCSendDeviceText", _arctype.ARCSendDeviceText.ToString());
					xmlDoc.WriteEndElement();
				}
				xmlDoc.WriteEndElement();
				xmlDoc.Flush();
				xmlDoc.Close();
			}
			catch (Exception ex)
			{
				Helpers.WriteErrorLog(ex, "");
				ModalDialog md = new ModalDialog(Properties.Resources.ErrorMessage_000 + "\n" + ex.Message, Properties.Resources.ErrorMessage_000);
			}
		}

		/// <summary>
		/// in eine Liste mit beliebigen Objekten verwandeln (Mit Namen)
		/// </summary>
		public List<string> Names
		{
			get
			{
				// Entries are ordered by Sorting. OrderBy is stable, so equal Sorting values keep
				// their list order.
				return AvailableARCs.Cast<ARCType>().OrderBy(arc => arc.Sorting).Select(arc => arc.Name).ToList();
			}
		}
	}
}
