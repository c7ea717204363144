/*
 * Finds plugin modules by loading every *.dll in a folder and creating an instance of each
 * concrete, non-generic type assignable to T. Each instance comes from its parameterless
 * constructor and is appended to the caller's list. scanFolder checks its arguments, logging a
 * warning and returning on a blank folder name, a missing folder or a null list, and then hands
 * each file to scanFile. scanFile logs each step to the log bus. When some types of an assembly
 * cannot be loaded, it falls back to the types that did load. No failure is rethrown to the
 * caller.
 */
using telrara.Buses;
using telrara.Info;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace telrara.Modules
{
    public class CModuleEnumerator<T>
    {
        public void scanFolder(string folderName, List<T> modules)
        {
            if (string.IsNullOrWhiteSpace(folderName))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CModuleEnumerator. folderName is empty");
                return;
            }

            if (!Directory.Exists(folderName))
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CModuleEnumerator. Directory " + folderName + " not found");
                return;
            }

            if (modules == null)
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CModuleEnumerator. modules is empty");
                return;
            }

            var files = Directory.GetFiles(folderName, "*.dll");
            foreach (var file in files)
            {
                scanFile(file, modules);
            }
        }

        /// <summary>
        /// A type whose own field types cannot be loaded (Mono loads them here, where .NET
        /// reports them in GetTypes) is no module, and the other types of its file still are.
        /// </summary>
        private static bool isModuleType(Type type)
        {
            try
            {
                // Only these types can be built by Activator.CreateInstance without type arguments
                // and still be cast to T.
                return !type.IsAbstract && !type.IsInterface && !type.IsGenericType && typeof(T).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        public void scanFile(string fileName, List<T> modules)
        {
            try
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Load: " + fileName);
                // LoadFile takes an absolute path; Directory.GetFiles returns paths under
                // folderName, so an absolute folder gives absolute paths.
                var asm = Assembly.LoadFile(fileName);
                if (asm == null)
                {
                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Load: " + fileName + " fail!");
                    return;
                }
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Load: " + fileName + " success!");
                // If any type of the assembly fails to load, GetTypes throws
                // ReflectionTypeLoadException here, before the loop, and the outer catch takes the
                // fallback path.
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Types count: " + asm.GetTypes().Length);
                int i = 0;
                var instances = new List<T>();
                foreach (var type in asm.GetTypes())
                {
                    // The counter advances for every type, not only module types, so a logged
                    // number is the type's position in the assembly.
                    i++;
                    if (isModuleType(type))
                    {
                        LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, $"Load type {i}: " + type.Name);
                        try
                        {
                            var instance = (T)Activator.CreateInstance(type);
                            // Instances are gathered locally and appended only after the loop, so
                            // an exception escaping the loop adds nothing from this file.
                            instances.Add(instance);
                        }
                        catch (Exception ex)
                        {
                            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CModuleEnumerator. Error loading type " + type.ToString() + " from file " + fileName + " Message: " + ex.Message);
                            // A failure here affects only this type; the loop moves on to the next
                            // one.
                            if (ex is ReflectionTypeLoadException)
                            {
                                ReflectionTypeLoadException typeLoadException = ex as ReflectionTypeLoadException;
                                foreach (Exception subEx in typeLoadException.LoaderExceptions)
                                {
                                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, subEx.Message);
                                }
                            }
                        }
                    }
                }
                modules.AddRange(instances);
            }
            catch (Exception ex)
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "CModuleEnumerator. Error loading types from file " + fileName + " Message: " + ex.Message);
                if (ex is ReflectionTypeLoadException)
                {
                    ReflectionTypeLoadException typeLoadException = ex as ReflectionTypeLoadException;
                    foreach (Exception subEx in typeLoadException.LoaderExceptions)
                    {
                        LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, subEx.Message);
                    }

                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "\nTRY 2");
                    // ReflectionTypeLoadException.Types holds null for each type that failed to
                    // load; only the ones that did load are kept.
                    var loadedTypes = (from t in typeLoadException.Types where t != null select t);

                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Types count: " + loadedTypes.Count());
                    int i = 0;
                    foreach (var type in loadedTypes)
                    {
                        i++;
                        if (isModuleType(type))
                        {
                            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, $"Load type {i}: " + type.Name);
                            try
                            {
                                var instance = (T)Activator.CreateInstance(type);
                                // Unlike the first path, instances here go straight into the
                                // caller's list, so those built before a later failure stay in it.
                                modules.Add(instance);
                            }
                            catch (Exception ex_internal)
                            {
                                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_WARNING, "fail.fail. CModuleEnumerator. Error loading types from file " + fileName + " Message: " + ex_internal.Message);
                            }
                        }
                    }
                }
            }
        }
    }
}
