/*
 * Sends local files to a remote target over SFTP, FTP or a Windows file share, either as one
 * renamed file or as every file in a folder under its own name. The single-file methods name the
 * upload with the part of the file name before the first underscore plus the original extension,
 * so a name with no underscore makes them fail. The short overloads take connection settings from
 * the appSettings-backed fields, and the others take them as arguments. SFTP connections accept
 * the server only through TrustKnownHostKey, and the folder methods append one entry per file to
 * file_log.txt under RepositoryPath joined to SfmslogFilepath. Failures during a transfer are
 * caught and logged, and only the single-file SFTP and FTP methods report them, by returning 0
 * instead of 1.
 */
using Minimod.Impersonator;
using Renci.SshNet;
using Renci.SshNet.Common;
using Serilog;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace CommonClass
{
    public class ClsFileTransfer
    {
        private readonly ILogger logger = Log.ForContext<ClsFileTransfer>();

        /// <summary>
        /// These defaults are read from appSettings each time an instance is created, and a missing
        /// key leaves the field null. Only the short SFtpUpload and FtpUpload overloads pass them
        /// on; the other methods take their values as arguments.
        /// </summary>
        public string username = ConfigurationManager.AppSettings["Username"];
        public string password = ConfigurationManager.AppSettings["Password"];
        public string hostname = ConfigurationManager.AppSettings["Hostname"];
        public string destinationFolder = ConfigurationManager.AppSettings["Server_Destination"];
        public string domainName = ConfigurationManager.AppSettings["DomainName"];
        /// <summary>
        /// Every SFTP method here uses this field, including the overloads that take all other
        /// settings as arguments, because TrustKnownHostKey reads the field and not a parameter.
        /// </summary>
        public string hostKeyFingerprint = ConfigurationManager.AppSettings["HostKeyFingerprint"];

        public int SFtpUpload(string sourcefile, string loginId)
        {
            // Convert returns 0 and false when the Port and IsPasswordlessconnectivity keys are
            // missing. The Passphrase key must exist because ToString is called on it, and that
            // call runs outside any try block, so a failure there reaches the caller.
            var port = Convert.ToInt32(ConfigurationManager.AppSettings["Port"]);
            var isPasswordlessconnectivity = Convert.ToBoolean(ConfigurationManager.AppSettings["IsPasswordlessconnectivity"]);
            var privateKeyFilePath = ConfigurationManager.AppSettings["PrivateKeyFilePath"];
            var passphrase = ConfigurationManager.AppSettings["Passphrase"].ToString();

            return SFtpUpload(sourcefile, destinationFolder, loginId, port, username, password, hostname, isPasswordlessconnectivity, privateKeyFilePath, passphrase);
        }

        public int SFtpUpload(string sourcefile, string destinationFolder, string loginId, int port, string username, string password, string hostname, bool isPasswordlessconnectivity, string privateKeyFilePath, string passphrase)
        {
            try
            {
                var filename = Path.GetFileName(sourcefile);
                // The remote name is the text before the first underscore plus the last extension:
                // "ACK01_part2.csv" gives "ACK01" and ".csv", so the upload is named "ACK01.csv".
                // With no underscore, IndexOf returns -1, Remove throws and the method returns 0.
                // A leading underscore leaves only the extension.
                var acknowldgename = filename.Remove(filename.IndexOf("_"));
                var CdrFileExtension = Path.GetExtension(sourcefile);

                if (isPasswordlessconnectivity)
                {
                    // The key file's text is re-encoded as ASCII into a memory stream for
                    // PrivateKeyFile. An empty or null passphrase selects the constructor for an
                    // unencrypted key.
                    var privateKeyContent = File.ReadAllText(privateKeyFilePath);
                    using (var privateKeyStream = new MemoryStream(Encoding.ASCII.GetBytes(privateKeyContent)))
                    {
                        var privateKeyFile = string.IsNullOrEmpty(passphrase) ? new PrivateKeyFile(privateKeyStream) : new PrivateKeyFile(privateKeyStream, passphrase);

                        using (var sftp = new SftpClient(hostname, port, username, privateKeyFile))
                        {
                            // The handler is attached before Connect because the host key is
                            // checked during the handshake. A fingerprint mismatch makes Connect
                            // throw, which ends in the catch and a return of 0.
                            sftp.HostKeyReceived += TrustKnownHostKey;
                            sftp.Connect();
                            // After ChangeDirectory, the bare file name given to UploadFile lands
                            // in destinationFolder. A missing remote folder throws here.
                            sftp.ChangeDirectory(destinationFolder);

                            // FileMode.Open requires the local source file to exist.
                            using (var source = new FileStream(sourcefile, FileMode.Open))
                            {
                                // The client uses a buffer of 4 * 1024 = 4096 bytes during the
                                // upload.
                                sftp.BufferSize = 4 * 1024;
                                sftp.UploadFile(source, acknowldgename + CdrFileExtension);
                            }
                        }
                    }
                }
                else
                {
                    // The password branch runs the same connect, change-directory and upload steps
                    // as the key branch.
                    using (var sftp = new SftpClient(hostname, port, username, password))
                    {
                        sftp.HostKeyReceived += TrustKnownHostKey;
                        sftp.Connect();
                        sftp.ChangeDirectory(destinationFolder);

                        using (var source = new FileStream(sourcefile, FileMode.Open))
                        {
                            sftp.BufferSize = 4 * 1024;
                            sftp.UploadFile(source, acknowldgename + CdrFileExtension);
                        }
                    }
                }
                // The method returns 1 only after the upload call has finished and every client
                // and stream has been disposed by its using block.
                return 1;
            }
            catch (Exception EX)
            {
                logger.Error(EX, "SFtpUpload(): Error in Uploading File to SFTP server. {@loginId}", loginId);
                // Any failure above, in the rename, key loading, connection, host key check or
                // upload, is logged with loginId and yields 0.
                return 0;
            }
        }

        /// <summary>
        /// The server is trusted only when its host key's SHA256 fingerprint, as "ssh-keygen -l"
        /// prints it, equals the HostKeyFingerprint setting. Otherwise Connect throws.
        /// </summary>
        private void TrustKnownHostKey(object sender, HostKeyEventArgs e)
        {
            e.CanTrust = "SHA256:" + e.FingerPrintSHA256 == hostKeyFingerprint;
        }

        /// <summary>
        /// This overload uses the instance fields read from appSettings.
        /// </summary>
        public int FtpUpload(string sourcefile, string loginId)
        {
            return FtpUpload(sourcefile, destinationFolder, loginId, username, password, hostname);
        }
        public int FtpUpload(string sourcefile, string destinationFolder, string loginId, string username, string password, string hostname)
        {
            try
            {
                var filename = Path.GetFileName(sourcefile);
                var acknowldgename = filename.Remove(filename.IndexOf("_"));
                var CdrFileExtension = Path.GetExtension(sourcefile);

                string ftpfullpath = "ftp://" + hostname + destinationFolder + acknowldgename + CdrFileExtension;
                using (WebClient request = new WebClient())
                {
                    request.Credentials = new NetworkCredential(username, password);
                    // The STOR method sends the file through WebClient's FTP support. The
                    // WebClient is disposed before the success return.
                    request.UploadFile(ftpfullpath, "STOR", sourcefile);
                }
                return 1;
            }
            catch (Exception EX)
            {
                logger.Error(EX, "Error in Uploading File to FTP server. {@loginId}", loginId);
                return 0;
            }
        }

        /// <summary>
        /// Copies one file to a folder or share, renamed the same way as the FTP and SFTP
        /// single-file uploads. It returns nothing, so success and failure show only in the log.
        /// </summary>
        public void UploadToSharedFolderLocation(string sourcefile, string loginId, string username, string password, string destinationPath, string domainName)
        {
            try
            {
                var filename = Path.GetFileName(sourcefile);
                var acknowldgename = filename.Remove(filename.IndexOf("_"));
                var cdrFileExtension = Path.GetExtension(sourcefile);
                // Path.Combine adds a separator when destinationPath lacks one, unlike the plain
                // concatenation used for FTP URLs.
                var destinationPathWithFile = Path.Combine(destinationPath, $"{acknowldgename}{cdrFileExtension}");
                // Check if network credentials are configured -  If yes then copy file using impersonator to access shared path with respective username and password.
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domainName))
                {
                    // The Impersonator is created just before the copy and disposed right after
                    // it, so only File.Copy runs inside its scope.
                    using (new Impersonator(username, domainName, password))
                    {
                        // Without the overwrite flag, this throws IOException when the destination
                        // file exists. The branch without credentials overwrites instead.
                        File.Copy(sourcefile, destinationPathWithFile);
                    }
                }
                else
                {
                    File.Copy(sourcefile, destinationPathWithFile, true);
                }
                logger.Information("UploadToSharedFolderLoc(): File uploaded successfully to the shared location. {@loginId}", loginId);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "UploadToSharedFolderLoc(): Error in Uploading File to given location. {@loginId}", loginId);
            }
        }

        /// <summary>
        /// Sends every file directly inside sourceFolderPath, not in subfolders, to destinationPath
        /// under its own name, and logs each one to file_log.txt. With credentials it moves the
        /// file, which removes the source; without them it copies with overwrite and leaves the
        /// source in place.
        /// </summary>
        public void UploadToSharedFolderLocation1(string sourceFolderPath, string loginId, string username, string password, string destinationPath, string domainName)
        {
            {
                // The two settings are concatenated directly, so any separator between them has to
                // be part of the setting values.
                var LocalLogFilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["SfmslogFilepath"];

                try
                {
                    if (Directory.Exists(sourceFolderPath))
                    {
                        var sourceFiles = Directory.GetFiles(sourceFolderPath);

                        // An empty folder only logs a warning, and the log file is not touched.
                        if (sourceFiles.Length > 0)
                        {
                            var destinationFileLogFilePath = Path.Combine(LocalLogFilePath, "file_log.txt");

                            foreach (var sourceFile in sourceFiles)
                            {
                                var Filename = Path.GetFileName(sourceFile);
                                var destinationPathWithFile = Path.Combine(destinationPath, Filename);

                                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domainName))
                                {
                                    using (new Impersonator(username, domainName, password))
                                    {
                                        // File.Move throws when the destination already exists, so
                                        // a name that is already present stops the loop at this
                                        // file.
                                        File.Move(sourceFile, destinationPathWithFile);
                                    }
                                }
                                else
                                {
                                    File.Copy(sourceFile, destinationPathWithFile, true);
                                }

                                var logEntry = string.Format("File Name: {0}\nMove Date: {1}\n\n", Filename, DateTime.Now);
                                // Each entry is appended only after its transfer succeeds.
                                // AppendAllText creates file_log.txt if it is absent but not its
                                // folder.
                                File.AppendAllText(destinationFileLogFilePath, logEntry);
                                logger.Information("File '" + Filename + "' moved successfully.");
                            }
                        }
                        else
                        {
                            logger.Warning("No files found in the source folder.");
                        }
                    }
                    else
                    {
                        logger.Error("Source folder does not exist.");
                    }
                }
                catch (Exception ex)
                {
                    // A single try wraps the whole loop, so the first failing file ends the run
                    // and any remaining files are left where they are.
                    logger.Error(ex, "Error in moving file(s) to the given location /MoveFilesToSharedFolderAndLog.");
                }

            }
        }
        /// <summary>
        /// Uploads each top-level file in sourceFolderPath over FTP under its original name,
        /// without the underscore renaming, and keeps the local files. A new WebClient is used for
        /// each file.
        /// </summary>
        public void FtpUploadFiles(string sourceFolderPath, string destinationFolder, string loginId, string username, string password, string hostname)
        {

            var destinationFilepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["SfmslogFilepath"];

            try
            {
                if (Directory.Exists(sourceFolderPath))
                {
                    var sourceFiles = Directory.GetFiles(sourceFolderPath);

                    if (sourceFiles.Length > 0)
                    {
                        var destinationFileLogFilePath = Path.Combine(destinationFilepath, "file_log.txt");

                        foreach (var sourceFile in sourceFiles)
                        {
                            var filename = Path.GetFileName(sourceFile);

                            // As in FtpUpload, the parts are joined without separators, so
                            // destinationFolder must begin and end with a slash.
                            var destinationUrl = "ftp://" + hostname + destinationFolder + filename;

                            using (var request = new WebClient())
                            {
                                request.Credentials = new NetworkCredential(username, password);
                                request.UploadFile(destinationUrl, "STOR", sourceFile);
                            }

                            // The entry is written only after the upload for that file has
                            // returned.
                            var logEntry = string.Format("File Name: {0}\nUpload Date: {1}\n\n", filename, DateTime.Now);
                            File.AppendAllText(destinationFileLogFilePath, logEntry);
                        }
                    }
                    else
                    {
                        logger.Warning("No files found in the source folder.");
                    }
                }
                else
                {
                    logger.Error("Source folder does not exist.");
                }
            }
            catch (Exception ex)
            {
                // The first failing upload ends the loop, and later files are neither sent nor
                // logged.
                logger.Error(ex, "Error in uploading files to the FTP server /FtpUploadFiles.");
            }
        }
        /// <summary>
        /// Uploads each top-level file over SFTP under its own name, opening a new connection per
        /// file, then deletes the local copy and logs it. With no files the loop does not run, and
        /// no warning is logged.
        /// </summary>
        public void SFtpUploadFile(string sourceFolderPath, string destinationFolder, string loginId, int port, string username, string password, string hostname, bool isPasswordlessConnectivity, string privateKeyFilePath, string passphrase)
        {
            var destinationFilepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["SfmslogFilepath"];

            try
            {
                if (Directory.Exists(sourceFolderPath))
                {
                    var sourceFiles = Directory.GetFiles(sourceFolderPath);

                    foreach (var sourceFile in sourceFiles)
                    {
                        var filename = Path.GetFileName(sourceFile);

                        if (isPasswordlessConnectivity)
                        {
                            // The key file is read again and a new client is connected for every
                            // file.
                            var privateKeyContent = File.ReadAllText(privateKeyFilePath);
                            using (var privateKeyStream = new MemoryStream(Encoding.ASCII.GetBytes(privateKeyContent)))
                            {
                                var privateKeyFile = string.IsNullOrEmpty(passphrase) ? new PrivateKeyFile(privateKeyStream) : new PrivateKeyFile(privateKeyStream, passphrase);

                                using (var sftp = new SftpClient(hostname, port, username, privateKeyFile))
                                {
                                    sftp.HostKeyReceived += TrustKnownHostKey;
                                    sftp.Connect();
                                    sftp.ChangeDirectory(destinationFolder);

                                    using (var source = new FileStream(sourceFile, FileMode.Open))
                                    {
                                        sftp.BufferSize = 4 * 1024;
                                        sftp.UploadFile(source, filename);
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (var sftp = new SftpClient(hostname, port, username, password))
                            {
                                sftp.HostKeyReceived += TrustKnownHostKey;
                                sftp.Connect();
                                sftp.ChangeDirectory(destinationFolder);

                                using (var source = new FileStream(sourceFile, FileMode.Open))
                                {
                                    sftp.BufferSize = 4 * 1024;
                                    // In both branches, the using block closes the source stream
                                    // before File.Delete runs, which lets the delete remove the
                                    // file. If the upload throws, the delete and the log entry are
                                    // skipped and the local file stays.
                                    sftp.UploadFile(source, filename);
                                }
                            }
                        }
                        //file deleting after upload to server
                        File.Delete(sourceFile);

                        //Logging file details after deleting

                        var destinationFileLogFilePath = "file_log.txt";
                        var destinationFile = Path.Combine(destinationFilepath, destinationFileLogFilePath);
                        {
                            var logEntry = string.Format("File Name: {0}\nUpload Date: {1}\n\n", filename, DateTime.Now);
                            // The log entry is written only after the source file has been
                            // deleted.
                            File.AppendAllText(destinationFile, logEntry);
                        }
                    }
                }
                else
                {
                    logger.Error("SFtpUploadFile(): Source folder does not exist");
                }
            }
            catch (Exception ex)
            {
                // Because the try wraps the whole loop, files processed before a failure are
                // already uploaded and deleted, while later files remain untouched.
                logger.Error(ex, "SFtpUploadFile(): Error in uploading files from the folder to SFTP server and deleting source files.");
            }
        }
    }
}
