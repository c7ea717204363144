/*
 * Stores and retrieves named parts inside a ZIP-based package file through System.IO.Packaging.
 * Each method opens the package, does its work and disposes it before returning, so no package
 * handle is kept between calls. Parts are created with an empty content type and normal
 * compression. An existing part with the same name is deleted before it is written again. Most
 * methods return silently when an input is null or empty, or when the package file is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;

namespace telrara.Project
{
    public class ProjectPackageManager
    {
        /// <summary>
        /// FileMode.Create replaces any existing file, so the package ends up holding only this one
        /// part. The data stream is rewound first so that all of its content is copied.
        /// </summary>
        public void saveToNewPackage(string packageFileName, string partName, Stream dataStream)
        {
            if (dataStream == null)
                return;

            dataStream.Position = 0;

            using (var package = Package.Open(packageFileName,
                FileMode.Create, FileAccess.ReadWrite) as ZipPackage)
            {                                                
                var part = package.CreatePart(
                    new Uri(partName, UriKind.Relative),
                    "", CompressionOption.Normal);

                var writeStream = part.GetStream();

                dataStream.CopyTo(writeStream);
            }
         }

        public void saveToPackageReplaceExisting(string packageFileName, string partName, Stream dataStream)
        {
            if (dataStream == null)
                return;

            // Открываем поток результата
            dataStream.Position = 0;

            // Проверяем архив на наличие такого имени            
            FileMode mode = FileMode.Open;

            if (!File.Exists(packageFileName))
            {
                mode = FileMode.Create;
            }

            using (var package = Package.Open(packageFileName, mode,
                          FileAccess.ReadWrite) as ZipPackage)
            {                
                Uri uri = new Uri(partName, UriKind.Relative);

                if (package.PartExists(uri) == true)
                {
                    package.DeletePart(uri);
                }

                var part = package.CreatePart(uri, "", CompressionOption.Normal);                

                var writeStream = part.GetStream();

                dataStream.CopyTo(writeStream);
            }
        }

        /// <summary>
        /// Copies each part named by a pair's key into a part named by the pair's value, replacing
        /// that copy if it already exists. Pairs with a blank name or a missing source part are
        /// skipped, and nothing happens when the package file does not exist.
        /// </summary>
        public void dublicateParts(string packageFileName, List<KeyValuePair<string, string>> parts)
        {
            if (parts == null || parts.Count == 0)
                return;

            if (!File.Exists(packageFileName))
                return;

            using (var package = Package.Open(packageFileName,
                FileMode.Open, FileAccess.ReadWrite) as ZipPackage)
            {
                for (int i = 0; i < parts.Count; i++)
                {
                    var part_name = parts[i].Key;
                    var part_dublicate_name = parts[i].Value;

                    if (!String.IsNullOrWhiteSpace(part_name) && !String.IsNullOrWhiteSpace(part_dublicate_name))
                    {
                        Uri uri = new Uri(part_name, UriKind.Relative);
                        Uri dublicate_uri = new Uri(part_dublicate_name, UriKind.Relative);

                        if (package.PartExists(uri))
                        {
                            if (package.PartExists(dublicate_uri))
                            {
                                package.DeletePart(dublicate_uri);
                            }

                            var readStream = package.GetPart(uri).GetStream();

                            if (readStream != null)
                            {
                                var writeStream = package.CreatePart(dublicate_uri, "", CompressionOption.Normal).GetStream();

                                if (writeStream != null)
                                {
                                    readStream.CopyTo(writeStream);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each file as the part at the same index, pairing the two arrays only up to the
        /// length of the shorter one. Blank part names and missing files are skipped.
        /// </summary>
        public void saveToPackageReplaceExisting(string packageFileName, string[] partNames, string[] fileNames, Action<int> onProgress = null)
        {
            if (partNames == null || partNames.Length == 0)
                return;

            if (fileNames == null)
                return;

            FileMode mode = FileMode.Open;

            if (!File.Exists(packageFileName))
            {
                mode = FileMode.Create;
            }

            using (var package = Package.Open(packageFileName, mode, FileAccess.ReadWrite) as ZipPackage)
            {
                for (int i = 0; i < partNames.Length && i < fileNames.Length; i++)
                {
                    string partName = partNames[i];
                    string filePath = fileNames[i];

                    if (!String.IsNullOrWhiteSpace(partName) && File.Exists(filePath))
                    {
                        Uri uri = new Uri(partName, UriKind.Relative);

                        if (package.PartExists(uri))
                        {
                            package.DeletePart(uri);
                        }

                        var part = package.CreatePart(uri, "", CompressionOption.Normal);
                        var writeStream = part.GetStream();

                        using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo(writeStream);
                        }

                        // Вызов колбека прогресса
                        onProgress?.Invoke((int)((double)(i + 1) / Math.Min(partNames.Length, fileNames.Length) * 100));
                    }
                }
            }
        }

        public void readDataFromPackage(string packageFileName, string partName, Stream dataStream)
        {
            // Проверяем наличие файла
            if (!File.Exists(packageFileName))
            {
                return;
            }

            // Проверяем название части
            if (String.IsNullOrWhiteSpace(partName))
            {
                return;
            }

            // Проверяем входной поток            
            if (dataStream == null)
                return;

            // The target is rewound so the part is written from its start. Its position is left
            // after the copied bytes, so a caller must rewind it before reading.
            dataStream.Position = 0;

            using (var package = Package.Open(packageFileName,
                        FileMode.Open, FileAccess.Read) as ZipPackage)
            {                
                Uri uri = new Uri(partName, UriKind.Relative);

                if (package.PartExists(uri) == true)
                {
                    var part = package.GetPart(uri);

                    var readStream = part.GetStream();

                    readStream.CopyTo(dataStream);
                }
            }
        }

        public void removeNonUsingParts(string packageFileName, IEnumerable<string> partNames)
        {
            if (!File.Exists(packageFileName))
                return;

            if (partNames == null)
                return;

            // Parts are collected first and deleted only after the loop, because deleting them
            // while GetParts is being enumerated would change the collection under that loop.
            List<Uri> toRemove = new List<Uri>();

            using (var package = Package.Open(packageFileName,
                FileMode.Open, FileAccess.ReadWrite) as ZipPackage)
            {                
                foreach (var part in package.GetParts())
                {
                    Uri uri = part.Uri;

                    string path = uri.ToString();

                    // Names are compared with the string form of the part URI, so each name to
                    // keep must match that form exactly, including any leading slash.
                    if (!partNames.Contains(path))
                    {
                        // Добавляем в список на удаление
                        toRemove.Add(uri);
                    }
                }

                // Перебираем список для удаления
                foreach (var u in toRemove)
                {
                    package.DeletePart(u);
                }
            }            
        }

        /// <summary>
        /// Writes each named part to a file in extractPath, pairing partNames and fileNames by
        /// index up to the length of the shorter array.
        /// </summary>
        public void extractParts(string packageFileName, string extractPath, string[] partNames, string[] fileNames)
        {
            if (!File.Exists(packageFileName))
                return;

            if (partNames == null)
                return;

            using (var package = Package.Open(packageFileName,
                FileMode.Open, FileAccess.ReadWrite) as ZipPackage)
            {
                for (int i = 0; i < partNames.Length && i < fileNames.Length; i++)
                {
                    if (!String.IsNullOrWhiteSpace(partNames[i]) && !String.IsNullOrWhiteSpace(fileNames[i]))
                    {
                        // This method adds the leading slash to the part name, so names are passed
                        // here without it; the other methods use the name as given.
                        Uri uri = new Uri("/" + partNames[i], UriKind.Relative);
                        // Only the file-name portion of each fileNames entry is kept, so any
                        // folder in it is dropped, and an existing file of that name is
                        // overwritten.
                        string fileFullName = extractPath + @"\" + Path.GetFileName(fileNames[i]);

                        if (package.PartExists(uri))
                        {
                            using (FileStream fileStream = new FileStream(fileFullName, FileMode.Create))
                            {
                                package.GetPart(uri).GetStream().CopyTo(fileStream);
                            }
                        }
                    }
                }
            }
        }
    }
}
