/*
 * Sets up a data connector's folders and files on disk and builds the connector's setuper object.
 * Deploy and MultiDeploy create an application folder, a document root and one shared stylesheet
 * folder, copy XSLT templates and a config XML from the program folder into them, then build T
 * through its single-string constructor with the copied config path. PrepareLocations then gives
 * each import and export location property its own folder under the application folder, and the
 * stylesheet location is set afterwards. Document paths go through getCommonDocumentsFolder, which
 * reads the shared documents folder from the registry once and keeps it in a static field.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Microsoft.Win32;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataExchange.DataConnectors {
    public static class DataConnectorDeployer {
        /// <summary>
        /// Name of the log subfolder; Deploy, MultiDeploy and GetOldRootLogFolder all append it
        /// with a trailing separator.
        /// </summary>
        public const String LogFolderName = "Logovací služba";
		private const String RegShellPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
		/// <summary>
		/// Stays null until getCommonDocumentsFolder first runs, then holds the resolved base
		/// folder for every later path call.
		/// </summary>
		private static String _commonDocumentsFolder = null;
		public static T Deploy<T>(Type connectorType) where T: BaseSetuper {
			// A null identity name makes PrepareFiles copy only the unsuffixed templates and the
			// plain {TypeName}.config.xml.
			return Deploy<T>(connectorType, null);
		}
        public static T Deploy<T>(Type connectorType, String ConfigIdentityName) where T : BaseSetuper
        {

            // appFolder is under the user's ApplicationData and docRootFolder is under the shared
            // documents base; CreateFolder makes each one if it is missing.
            String appFolder = CreateFolder(GetDefaultAppFolder(connectorType));
            String docRootFolder = CreateFolder(GetDocumentRootFolder(connectorType));
            String StylesheetFolder = CreateFolder(Path.Combine(docRootFolder, @"Šablony\Výchozí šablony\"));

            //Pokud je ConfigIdentityName null znamená to, že chci konektor v defaultním stavu

            //Prepare default
            if (ConfigIdentityName != null)
            {
                // With an identity name, the Default set is copied first, so the stylesheet folder
                // also gets the "*Default.xslt" templates and {TypeName}Default.config.xml, and
                // the identity's own files are copied next.
                PrepareFiles(connectorType, "Default", StylesheetFolder);
            }

            //Prepare files
            String ConfigPath = PrepareFiles(connectorType, ConfigIdentityName, StylesheetFolder);

                       

            //vytvoříme deployer
            T setuper = default(T);
            // T needs a public constructor taking one string; otherwise GetConstructor returns
            // null and the Invoke call fails with a NullReferenceException.
            ConstructorInfo ci = typeof (T).GetConstructor(new Type[] {typeof (string)});
            setuper = (T) ci.Invoke(new Object[] {ConfigPath});

            // The current log folder is created under the shared document root, while OldLogFolder
            // points to the same subfolder under the user's Personal folder and is not created.
            setuper.LogFolder = CreateFolder(GetRootLogFolder(connectorType));
            setuper.OldLogFolder = GetOldRootLogFolder(connectorType);
            setuper.IsLogServiceEnable = true;
            setuper.IsBackupIsEnable = true;

            // This must run before the two stylesheet assignments below, because PrepareLocations
            // may set a StylesheetLocation property to its own Import or Export folder, which
            // those lines then replace.
            PrepareLocations(setuper, appFolder);

            //Všechny styly dávám do jedné složky, protože místních stylů je příliš mnoho
            setuper.ImportLocations.StylesheetLocation = StylesheetFolder;
            setuper.ExportLocations.StylesheetLocation = StylesheetFolder;

            return setuper;
        }

        /// <summary>
        /// Example with type "Shop" and identity "Eu": the pattern is "*Eu.xslt", the source is
        /// ShopEu.config.xml and the target is {docRoot}\ShopEu.config.xml; with a null identity it
        /// is "*.xslt" and Shop.config.xml. Existing targets are overwritten, and a missing source
        /// throws.
        /// </summary>
        private static String PrepareFiles(Type connectorType, String ConfigIdentityName, String stylesheetFolder)
        {
            String dllName = connectorType.Name;
            String stylesheetPart;
            String configPartName;
            string configPath;

            if (ConfigIdentityName == null)
            {
                stylesheetPart = "*.xslt";
                configPartName = String.Format("{0}.config.xml", connectorType.Name);
                configPath = GetConfigPath(connectorType);
            }
            else
            {
                stylesheetPart = "*" + ConfigIdentityName + ".xslt";
                configPartName = String.Format("{0}{1}.config.xml", connectorType.Name, ConfigIdentityName);
                configPath = GetConfigPath(connectorType, ConfigIdentityName);
            }

            //Testuji jestli existuje složka s uživatelskými nastaveními
            FileInfo[] templates;
            // The templates folder and the config source (below) are chosen separately: the
            // ..\UsersFilesES copy wins if it exists, otherwise the program folder's copy is used.
            String templatePath = Path.Combine(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES"), dllName + "Templates");
            if (Directory.Exists(templatePath))
                templates = new DirectoryInfo(templatePath).GetFiles(stylesheetPart);
            else
                templates = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName + "Templates")).GetFiles(stylesheetPart);

            //Kopíruji šablony
            foreach (FileInfo template in templates)
            {
                File.Copy(template.FullName, Path.Combine(stylesheetFolder, template.Name), true);
            }

            //Testuji jestli existuje v UsersFilesES
            string pathSource = Path.Combine(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES"), configPartName);
            if (File.Exists(pathSource)) File.Copy(pathSource, configPath, true);
            else File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configPartName), configPath, true);

            return configPath;
        }

		/// <summary>
		/// Works like Deploy, but inside a subfolder named after the instance, reading from
		/// {BaseDirectory}\{TypeName}ConfigAndTemplates\{instance} with no UsersFilesES fallback.
		/// The config lands where GetMultiConfigPath points.
		/// </summary>
		public static T MultiDeploy<T>(Type connectorType, String specificInstanceName) where T : BaseSetuper {
			String dllName = connectorType.Name;
			String appFolder = CreateFolder(Path.Combine(GetDefaultAppFolder(connectorType), specificInstanceName));
			String docRootFolder = CreateFolder(Path.Combine(GetDocumentRootFolder(connectorType), specificInstanceName));
			String StylesheetFolder = CreateFolder(Path.Combine(docRootFolder, @"Šablony\Výchozí šablony\"));

			//Kopíruji šablony
            FileInfo[] templates = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName + "ConfigAndTemplates", specificInstanceName, "ConnectorTemplates")).GetFiles("*.xslt");
            foreach (FileInfo template in templates) {
				File.Copy(template.FullName, Path.Combine(StylesheetFolder, template.Name), true);
			}

			//Kopíruji Config.
            String configLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName + "ConfigAndTemplates", specificInstanceName);
            String configPartName = String.Format("{0}.config.xml", connectorType.Name);
			String configPath = Path.Combine(docRootFolder, configPartName);
            File.Copy(Path.Combine(configLocation, configPartName), configPath, true);
		
			//vytvoříme deployer
			T setuper = default(T);
			ConstructorInfo ci = typeof(T).GetConstructor(new Type[] {typeof(string)});
			setuper = (T)ci.Invoke(new Object[] { configPath });

			// Unlike Deploy, the log folder is put inside the instance's document root but not
			// created here, and there is no old log folder.
			setuper.LogFolder = Path.Combine(docRootFolder, LogFolderName + @"\");
			setuper.OldLogFolder = string.Empty;
			setuper.IsLogServiceEnable = true;
			setuper.IsBackupIsEnable = true;

			PrepareLocations(setuper, appFolder);

			//Všechny styly dávám do jedné složky, protože místních stylů je příliš mnoho
			setuper.ImportLocations.StylesheetLocation = StylesheetFolder;
			setuper.ExportLocations.StylesheetLocation = StylesheetFolder;

			return setuper;
		}

		/// <summary>
		/// Uses reflection over the public properties of each locations object and sets every
		/// property whose name does not contain "SchemaFileName" to a newly created folder, for
		/// example "Orders" becomes {root}\Import\Orders. Each property it sets must be a writable
		/// string, or SetValue throws.
		/// </summary>
		public static void PrepareLocations(BaseSetuper setuper, String rootLocationsFolder) {
			//Vytvořím složky jenom pro properties, které jsou v locations.
			//			Přitom u složky může být nastavený i typ dalších properties (typu SchemaFileName), ty se nevytváří a musím je ignorovat.
			//			Pokud název property obsahuje SchemaFileName, nebudu ji tvořit jako složku, protože jde o soubor.
			PropertyInfo pi;
			PropertyInfo[] locationProperties = setuper.ImportLocations.GetType().GetProperties();
			for (Int32 i = 0; i < locationProperties.Length; i++) {
				pi = locationProperties[i];
				if (!pi.Name.Contains("SchemaFileName")) {
					pi.SetValue(setuper.ImportLocations, CreateFolder(Path.Combine(rootLocationsFolder, @"Import\" + pi.Name)), null);
				}
			}

			locationProperties = setuper.ExportLocations.GetType().GetProperties();
			for(Int32 i = 0; i < locationProperties.Length; i++) {
				pi = locationProperties[i];
				if (!pi.Name.Contains("SchemaFileName")) {
					pi.SetValue(setuper.ExportLocations, CreateFolder(Path.Combine(rootLocationsFolder, @"Export\" + pi.Name)), null);
				}
			}
		}

		/// <summary>
		/// Same path that Deploy creates and assigns as LogFolder.
		/// </summary>
		public static String GetRootLogFolder(Type connectorType) {
            return Path.Combine(GetDocumentRootFolder(connectorType), LogFolderName + @"\");
		}

		/// <summary>
		/// The same log path under the user's Personal folder; it is only reported, never created.
		/// </summary>
		public static String GetOldRootLogFolder(Type connectorType) {
			return Path.Combine(GetPersonalDocumentRootFolder(connectorType),LogFolderName + @"\");
		}

        public static String GetConfigPath(Type connectorType)
        {
            return GetConfigPath(connectorType, null);
        }

        /// <summary>
        /// Builds the same target path PrepareFiles copies to:
        /// {docRoot}\{TypeName}{identity}.config.xml, or without the identity when it is null.
        /// </summary>
        public static String GetConfigPath(Type connectorType, String ConfigIdentityName)
        {
            if (ConfigIdentityName == null)
                return Path.Combine(GetDocumentRootFolder(connectorType), String.Format("{0}.config.xml", connectorType.Name));
            else
                return Path.Combine(GetDocumentRootFolder(connectorType), String.Format("{0}{1}.config.xml", connectorType.Name , ConfigIdentityName));
        }

        //GetConfigPath pro multiInstanci
		public static String GetMultiConfigPath(Type connectorType, String specificInstanceName) {
			// Matches the config target MultiDeploy writes inside the instance subfolder.
			return Path.Combine(Path.Combine(GetDocumentRootFolder(connectorType), specificInstanceName), String.Format("{0}.config.xml", connectorType.Name));
		}

        public static List<String> GetAllConfigIdentityNames(Type connectorType)
        {
            List<String> result = new List<String>();
            string endPart = ".config.xml";
            // Finds {TypeName}*.config.xml in the program folder; the StartsWith and EndsWith
            // check keeps only names of that exact form.
            FileInfo[] infos = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles(String.Format("{0}.config.xml",connectorType.Name + "*"));
            foreach (FileInfo info in infos)
            {
                if (info.Name.StartsWith(connectorType.Name) && info.Name.EndsWith(endPart))
                {
                    // Removes the type-name prefix and the ".config.xml" suffix:
                    // "ShopEu.config.xml" gives "Eu", and "Shop.config.xml" gives an empty string.
                    result.Add(info.Name.Substring(connectorType.Name.Length, info.Name.Length - connectorType.Name.Length - endPart.Length));
                }
            }

            //Testuji UsersFilesES
            if (Directory.Exists(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES")))
            {
                // The scan is repeated in ..\UsersFilesES; the results are appended without
                // removing duplicates, so a name found in both folders is listed twice.
                infos = new DirectoryInfo(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."), "UsersFilesES")).GetFiles(String.Format("{0}.config.xml", connectorType.Name + "*"));
                foreach (FileInfo info in infos)
                {
                    if (info.Name.StartsWith(connectorType.Name) && info.Name.EndsWith(endPart))
                    {
                        result.Add(info.Name.Substring(connectorType.Name.Length, info.Name.Length - connectorType.Name.Length - endPart.Length));
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// Vrací složku konektoru ve složce CommonDocuments a pokud se ta v registrech nenajde, ve složce CommonApplicationData.
		/// </summary>
		public static String GetDocumentRootFolder(Type connectorType) {
			// The result ends with a separator, so later Path.Combine calls put names inside the
			// connector folder.
			return Path.Combine(getCommonDocumentsFolder(),String.Format(@"InShop4\Datové konektory\{0}\", connectorType.Name));
		}

		public static String GetPersonalDocumentRootFolder(Type connectorType) {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),String.Format(@"InShop4\Datové konektory\{0}\",connectorType.Name));
		}

		/// <summary>
		/// Metoda vrací složku konektoru v adresáři ApplicationData aktuálního uživatele.
		/// </summary>
		public static String GetDefaultAppFolder(Type connectorType) {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), String.Format(@"Quaretix InShop Manager\Datové konektory\{0}\", connectorType.Name));
		}

		/// <summary>
		/// Returns the path unchanged, so calls can wrap path expressions and pass the result on.
		/// </summary>
		private static String CreateFolder(String path) {
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);
			return path;
		}

        //Řešim sem "Společné dokumenty" kvůli Press, protože v Press ani v Aplikání verzi neexistuje sekce společné dokumenty. Právě proto řeším Community Doc. folder nepřímo přes registry

        private static String getCommonDocumentsFolder()
        {
            // Once a non-empty value is cached, the registry is not read again.
            if (!String.IsNullOrEmpty(_commonDocumentsFolder)) return _commonDocumentsFolder;

            try
            {
                // OpenSubKey returns null when the key is missing; the GetValue call then throws
                // and the empty catch lets the fallback below run.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(RegShellPath, false);
                _commonDocumentsFolder = rk.GetValue("Common Documents") as String;
            }
            catch (Exception) { }

            if (String.IsNullOrEmpty(_commonDocumentsFolder))
            {
                // Used when the registry gives no usable value.
                _commonDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            return _commonDocumentsFolder;
        }

        //Porovná cestu ve složce všech uživatelů s cestou uživatele; na třetí úrovni považuje "public" a "all users" za shodné s jakoukoli složkou
        public static Boolean IsStylesheetFolderEqual(String AllUsersFolder, String UserFolder)
        {
            // Both paths are lowercased and split on either slash, with empty segments dropped, so
            // "C:\Users\Public\Docs" and "c:/users/user1/docs" both give four segments, and these
            // compare equal because segment index 2 is "public" on the all-users side. The
            // tolerance applies only to that segment and only when the all-users side holds the
            // special name.
            String[] allLevels = AllUsersFolder.ToLower().Split(new Char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            String[] userLevels = UserFolder.ToLower().Split(new Char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (allLevels.Length != userLevels.Length) return false;
            for (Int32 i = 0; i < allLevels.Length; i++)
            {
                String all = allLevels[i];
                String user = userLevels[i];
                if (!String.Equals(all, user))
                {
                    if(i == 2 && (String.Equals(all, "public") || String.Equals(all,"all users"))) continue;
                    return false;
                }
            }
            return true;
        }
	}
}
