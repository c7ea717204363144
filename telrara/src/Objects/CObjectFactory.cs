/*
 * Creates model objects from a short class name. loadObjectTypes scans every registered module
 * folder once and maps each found object's type name to its Type. createObject instantiates that
 * type, runs initialize and adds the result to the model. Folders live in a static list shared by
 * all factories, so addModuleFolder must be called before initialize; folders added later are not
 * scanned.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using telrara.Buses;
using telrara.Info;
using telrara.Model;
using telrara.Modules;
using System.IO;

namespace telrara.Objects
{
	public class CObjectFactory : CModuleController
	{
		protected static List<string> _moduleFolders = new List<string>();
		/// <summary>
		/// Keyed by Type.Name without the namespace. When two module types share a name, the first
		/// one found is kept.
		/// </summary>
		private Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public void initialize()
		{
			loadObjectTypes();

			// The model is read after the types are loaded. If no Model parameter is set, created
			// objects are returned without being added anywhere.
			_model = ParameterBus.getParameter<IModel>("Model", null);
		}

		public IObject createObject(string className)
		{
			return createObject(new CCreateObjectArgs(className));

		}

		public IObject createObject(CCreateObjectArgs args)
		{
			if (args == null)
			{
				return null;
			}

			if (string.IsNullOrWhiteSpace(args.ClassName))
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CObjectFactory. Unknown class name: " + args.ClassName);
				return null;
			}

			// Unknown names, like blank ones, are logged as warnings and give null.
			if (_types.ContainsKey(args.ClassName) == false)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CObjectFactory. Unknown class name: " + args.ClassName);
				return null;
			}

			IObject createdObject = null;
			try
			{
				// A constructor failure is logged and becomes a null result instead of an
				// exception.
				createdObject = (IObject)Activator.CreateInstance(_types[args.ClassName]);
			}
			catch (Exception ex)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CObjectFactory. Creating object error  Message: "+ex.Message);
			}
			
			if (createdObject == null)
				return null;

			// initialize runs before addObject, so the model receives an object that already has
			// its ID and properties.
			createdObject.initialize();

			if (_model != null)
			{
				_model.addObject(createdObject, true);
			}

			return createdObject;
		}

	

	private void loadObjectTypes()
		{
			List<IObject> modules = new List<IObject>();
			var moduleEnumerator = new CModuleEnumerator<IObject>();

			LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "\nLoad Object types");

			foreach (string folderName in _moduleFolders)
			{
				LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Scan folder " + folderName);
				moduleEnumerator.scanFolder(folderName, modules);
			}
			LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Found modules: " + modules.Count.ToString());

			for (var i = 0; i < modules.Count; ++i)
			{
				IObject obj = modules[i];
				if (obj == null)
					continue;

				string className = obj.GetType().Name;
				if (_types.ContainsKey(className) == false)
				{
					_types.Add(className , obj.GetType());
				}
			}
			LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Found types: " + _types.Count.ToString());

		}

		public static void addModuleFolder(string folderName)
		{
			if (string.IsNullOrWhiteSpace(folderName))
				return;

			string exeFolder = string.Empty;
			if (Assembly.GetEntryAssembly() != null)
			{ 
				exeFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
				// The literal text "exepath" is replaced by the entry assembly's folder, so
				// "exepath\Modules" becomes that folder followed by \Modules. Duplicates are
				// checked after the replacement.
				folderName = folderName.Replace("exepath", exeFolder);
			}

			if (_moduleFolders.Contains(folderName))
				return;

			_moduleFolders.Add(folderName);
		}
	}

}
