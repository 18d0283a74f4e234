/*
 * Loads and saves XML files under a machine-wide named mutex derived from each file path, so any
 * code on the same machine using these methods on one file takes turns. Both methods build the
 * mutex name with GetMutexId and wait with no timeout. They do the file I/O inside try/finally so
 * the mutex is released even when that I/O fails, and they report load or save errors by returning
 * null or false rather than by throwing.
 */
using Serilog;
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace CommonClass
{
    public static class ClsParallelFileOperations
    {
        private static ILogger logger = Log.Logger;

        /// <summary>
        /// For example, "C:\data\a-b.xml" becomes "Global\C__data_a_b.xml". The Global prefix puts
        /// the mutex in the machine-wide namespace, and backslashes are replaced because a mutex
        /// name cannot contain more of them after that prefix. The name is built from the path
        /// exactly as given, so a relative and an absolute spelling of the same file get different
        /// mutexes, and paths that differ only in the replaced characters share one.
        /// </summary>
        private static string GetMutexId(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("FileName is null so unable to create mutexId");
            }
            return "Global\\" + fileName.Replace('\\', '_').Replace('/', '_').Replace(':', '_').Replace('-', '_');
        }
        /// <summary>
        /// This function reads the xml file from xmlFileName parameter,
        /// and returns it as an XDocument, or null if it cannot be loaded.
        /// </summary>
        public static XDocument GetXDocument(string xmlFileName)
        {
            logger.Debug("Inside GetXDocument() method. xmlFileName = {fname}", xmlFileName);
            XDocument result = null;

            // A null or missing file returns null without taking the lock.
            if (xmlFileName == null || !System.IO.File.Exists(xmlFileName))
            {
                logger.Error("Error: either fileName is null or doesn't exists.");
                return result;
            }

            string mutexId = GetMutexId(xmlFileName);

            // The mutex is created without initial ownership, and WaitOne then blocks for as long
            // as another holder keeps it.
            using (Mutex mutex = new Mutex(false, mutexId))
            {
                logger.Debug("Waiting to aquire lock to load xml file {fname}", xmlFileName);
                // Aquire Lock
                mutex.WaitOne();
                try
                {
                    logger.Debug("Lock aquired to load xml file {fname}", xmlFileName);
                    result = XDocument.Load(xmlFileName);
                    logger.Debug("xml file name {fname} successfully loaded.", xmlFileName);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error while loading xml file {fileName}.", xmlFileName);
                }
                finally
                {
                    // Release Lock
                    logger.Debug("Releasing lock, aquired to load xml file {fname}", xmlFileName);
                    // ReleaseMutex must run on the thread that called WaitOne, and here both calls
                    // happen within this one method call.
                    mutex.ReleaseMutex();
                }
            }
            logger.Debug("Returning from GetXDocument() method. xmlFileName = {fname}", xmlFileName);
            return result;
        }

        /// <summary>
        /// This function saves the xml document xdoc into the file xmlFileName
        /// and returns true if success otherwise returns false.
        /// </summary>
        public static bool SaveXDocument(XDocument xdoc, string xmlFileName)
        {
            logger.Debug("Inside SaveXDocument() method. xmlFileName = {fname}", xmlFileName);
            bool result = false;

            // Whitespace-only names are rejected here, but the file does not need to exist because
            // Save creates it.
            if (xdoc == null || String.IsNullOrWhiteSpace(xmlFileName))
            {
                logger.Error("Unable to save xml file. Either xdoc is nul or filename is null or empty.");
                return result;
            }

            string mutexId = GetMutexId(xmlFileName);

            using (Mutex mutex = new Mutex(false, mutexId))
            {
                logger.Debug("Waiting to aquire lock to save xml file {fname}", xmlFileName);
                // Aquire Lock
                mutex.WaitOne();
                try
                {
                    logger.Debug("Lock aquired to load xml file {fname}", xmlFileName);
                    xdoc.Save(xmlFileName);
                    // The flag is set only after Save returns, so a save that throws midway still
                    // reports false.
                    result = true;
                    logger.Debug("xml file name {fname} successfully saved.", xmlFileName);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error while saving xml file {fileName}.", xmlFileName);
                }
                finally
                {
                    // Release Lock
                    logger.Debug("Releasing lock, aquired to save xml file {fname}", xmlFileName);
                    mutex.ReleaseMutex();
                }
            }
            logger.Debug("Returning from SaveXDocument() method. xmlFileName = {fname}", xmlFileName);
            return result;
        }
    }
}
