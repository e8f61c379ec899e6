/*
 * Deletes and copies directory trees. DeleteDirectory removes a folder's sibling .meta file, then
 * its files and subfolders depth-first, and finally the now-empty folder. CopyFilesRecursively
 * mirrors a source tree into a target and asks an optional callback for each file whether to copy
 * it.
 */
using UnityEngine;
using System.IO;


namespace Assets.Scripts.Common.Utils
{
    public class FileIOUtils
    {
        public static void DeleteDirectory(string target_dir)
        {
            if (Directory.Exists(target_dir) == false)
                return;
            
            // The .meta file sits next to the folder, not inside it, so it is deleted separately.
            var metaFile = target_dir + ".meta";
            if (File.Exists(metaFile)) File.Delete(metaFile);
            
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);
            

            foreach (string file in files)
            {
                // Resetting the attributes lets read-only files be deleted.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                DeleteDirectory(dir);
            }
            
            // The non-recursive delete succeeds because every file and subfolder was removed
            // above.
            Directory.Delete(target_dir, false);
        }

        public static void CopyFilesRecursively(string sourcePath, string targetPath,
            System.Func<string, string, bool> willFileCopy = null)
        {
            DirectoryInfo d = new DirectoryInfo(targetPath);
            if (!d.Exists)
            {
                Directory.CreateDirectory(targetPath);
                d = new DirectoryInfo(targetPath);
            }

            //Now Create all of the directories
            CopyFilesRecursively(new DirectoryInfo(sourcePath), d, willFileCopy);
        }


        /// <summary>
        /// Creates each subdirectory before recursing into it, then copies the files. willFileCopy
        /// receives the source and destination full paths, and returning false skips that file;
        /// when it is null, everything is copied.
        /// </summary>
        public static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target,
            System.Func<string, string, bool> willFileCopy = null)
        {
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name), willFileCopy);
            
            foreach (FileInfo file in source.GetFiles())
            {
                bool isWillCopy = true;
                
                var newFilePath = Path.Combine(target.FullName, file.Name);

                if (willFileCopy != null)
                {
                    isWillCopy = willFileCopy(file.FullName,newFilePath);
                }
                
                if (isWillCopy)
                {
                    // Overwrites any file already at the destination.
                    file.CopyTo(newFilePath, true);
                }
                
            }
        }
        
        
    }
}
