/*
 * Tests ClsFileTransfer's SFTP, FTP and shared-folder uploads, and SendMail, against local
 * servers. Each source file gets a unique name so tests can share the servers' arrival folder,
 * which is read straight from disk to compare contents. Single-file uploads are expected to cut
 * the name to the part before the first underscore plus the extension, while folder uploads keep
 * names whole and log one File Name line per file. Mail goes to a small SMTP listener written
 * here, which records every line it is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CommonClass;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Uploads to the SFTP (port 2222) and FTP (port 2121) servers that tests/run starts on this
    /// machine, both writing to the test user's folder /home/uploader/out/, and to local folders.
    /// </summary>
    public class FileTransferTests
    {
        /// <summary>
        /// Used both as the remote path and as a local path, since the servers run on this machine
        /// and write there.
        /// </summary>
        private const string Arrivals = "/home/uploader/out/";
        /// <summary>
        /// Holds id_plain, a key without passphrase, and id_passphrase, protected by Key-Phrase-1.
        /// </summary>
        private const string Keys = "/tmp/libraries-servers/";

        private readonly string folder = Repository.NewFolder();
        private readonly string log = Path.Combine(Repository.Root, "Logs", "file_log.txt");

        public FileTransferTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // xUnit runs the tests of one class one after another, so deleting the log here leaves
            // each test only its own File Name lines.
            File.Delete(log);
        }

        /// <summary>A new file named prefix + "_" + suffix, with content of its own; returns its path.</summary>
        private string Source(out string prefix, string suffix = "123.csv", string directory = null)
        {
            // A GUID in N format keeps names unique in the shared arrival folder; with the default
            // suffix the file is T, the GUID, then _123.csv.
            prefix = "T" + Guid.NewGuid().ToString("N");
            string path = Path.Combine(directory ?? folder, prefix + "_" + suffix);
            File.WriteAllText(path, "content of " + prefix);
            return path;
        }

        private static void AssertArrived(string name, string source, string directory = Arrivals)
        {
            // Compares the source's current content with the arrived file's.
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(Path.Combine(directory, name)));
        }

        [Fact]
        public void SFtpUploadWithTheSettingsLogsInWithThePassword()
        {
            string source = Source(out string prefix);

            // The file T plus GUID plus _123.csv must arrive as T plus GUID plus .csv.
            Assert.Equal(1, new ClsFileTransfer().SFtpUpload(source, "login"));

            AssertArrived(prefix + ".csv", source);
            File.Move(source, Path.Combine(folder, prefix + ".csv"));
            // Renamed to the cut name, which has no underscore and is already on the server, the
            // upload is expected to return 0.
            Assert.Equal(0, new ClsFileTransfer().SFtpUpload(Path.Combine(folder, prefix + ".csv"), "login"));
        }

        [Fact]
        public void SFtpUploadLogsInWithAKeyWithOrWithoutAPassphrase()
        {
            var transfer = new ClsFileTransfer();
            string plain = Source(out string plainPrefix);
            string protectedKey = Source(out string protectedPrefix);

            Assert.Equal(1, transfer.SFtpUpload(plain, Arrivals, "login", 2222, "uploader", null, "127.0.0.1", true, Keys + "id_plain", ""));
            Assert.Equal(1, transfer.SFtpUpload(protectedKey, Arrivals, "login", 2222, "uploader", null, "127.0.0.1", true, Keys + "id_passphrase", "Key-Phrase-1"));
            // A wrong password with no key must return 0.
            Assert.Equal(0, transfer.SFtpUpload(protectedKey, Arrivals, "login", 2222, "uploader", "wrong", "127.0.0.1", false, null, null));
            // Even the right password must give 0 when hostKeyFingerprint names a key other than
            // the server's.
            Assert.Equal(0, new ClsFileTransfer { hostKeyFingerprint = "SHA256:AnotherServersKey" }.SFtpUpload(plain, Arrivals, "login", 2222, "uploader", "Upload-Test-1", "127.0.0.1", false, null, null));

            AssertArrived(plainPrefix + ".csv", plain);
            AssertArrived(protectedPrefix + ".csv", protectedKey);
        }

        private static void FtpUploadWithTheSettings()
        {
            // Reads its path from AppDomain data argument and writes the return value to result,
            // the data Repository.WithSetting passes in and hands back.
            AppDomain.CurrentDomain.SetData("result", new ClsFileTransfer().FtpUpload((string)AppDomain.CurrentDomain.GetData("argument"), "login"));
        }

        [Fact]
        public void FtpUploadCutsTheNameAndReportsFailure()
        {
            // The suffixes give names ending _1.txt and _2_3.txt; both must arrive as prefix plus
            // .txt, so the cut starts at the first underscore.
            string withSettings = Source(out string settingsPrefix, "1.txt");
            string withArguments = Source(out string argumentsPrefix, "2_3.txt");

            Assert.Equal(1, Repository.WithSetting("Hostname", "127.0.0.1:2121", FtpUploadWithTheSettings, withSettings));
            Assert.Equal(1, new ClsFileTransfer().FtpUpload(withArguments, Arrivals, "login", "uploader", "Upload-Test-1", "127.0.0.1:2121"));
            Assert.Equal(0, new ClsFileTransfer().FtpUpload(withArguments, Arrivals, "login", "uploader", "wrong", "127.0.0.1:2121"));

            AssertArrived(settingsPrefix + ".txt", withSettings);
            AssertArrived(argumentsPrefix + ".txt", withArguments);
        }

        [Fact]
        public void UploadToSharedFolderLocationCopiesUnderTheCutName()
        {
            string destination = Repository.NewFolder();
            string source = Source(out string prefix);
            var transfer = new ClsFileTransfer();

            // With credentials, the first call copies the file under its cut name.
            transfer.UploadToSharedFolderLocation(source, "login", "uploader", "Upload-Test-1", destination, "WORKGROUP");
            AssertArrived(prefix + ".csv", source, destination);

            string first = File.ReadAllText(source);
            File.WriteAllText(source, "second");
            // A second call with credentials must leave the existing copy unchanged, as the assert
            // on first shows.
            transfer.UploadToSharedFolderLocation(source, "login", "uploader", "Upload-Test-1", destination, "WORKGROUP");
            Assert.Equal(first, File.ReadAllText(Path.Combine(destination, prefix + ".csv")));

            // Without user, password or domain the call must overwrite the copy with second.
            transfer.UploadToSharedFolderLocation(source, "login", null, null, destination, null);
            Assert.Equal("second", File.ReadAllText(Path.Combine(destination, prefix + ".csv")));
        }

        [Fact]
        public void UploadToSharedFolderLocation1MovesWithCredentialsAndCopiesWithout()
        {
            string destination = Repository.NewFolder();
            string moved = Source(out _);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            Source(out string nested, directory: Path.Combine(folder, "sub"));
            var transfer = new ClsFileTransfer();

            // With credentials files are moved, and only those directly in the folder: the file in
            // sub must not reach the destination.
            transfer.UploadToSharedFolderLocation1(folder, "login", "uploader", "Upload-Test-1", destination, "WORKGROUP");
            Assert.False(File.Exists(moved));
            Assert.Equal(new[] { Path.GetFileName(moved) }, Directory.GetFiles(destination).Select(Path.GetFileName));

            string copied = Source(out _);
            // With empty credentials the file is copied and the source kept, under its full name.
            transfer.UploadToSharedFolderLocation1(folder, "login", "", "", destination, "");
            Assert.True(File.Exists(copied));
            AssertArrived(Path.GetFileName(copied), copied, destination);

            // One File Name line per transferred file, in call order.
            string[] logged = File.ReadAllLines(log).Where(l => l.StartsWith("File Name: ")).ToArray();
            Assert.Equal(new[] { "File Name: " + Path.GetFileName(moved), "File Name: " + Path.GetFileName(copied) }, logged);

            File.Delete(log);
            // A missing folder and an empty one must copy nothing and write no log at all.
            transfer.UploadToSharedFolderLocation1(Path.Combine(folder, "missing"), "login", "", "", destination, "");
            transfer.UploadToSharedFolderLocation1(Repository.NewFolder(), "login", "", "", destination, "");
            Assert.Equal(2, Directory.GetFiles(destination).Length);
            Assert.False(File.Exists(log));
        }

        [Fact]
        public void FtpUploadFilesUploadsEachFileUnderItsOwnName()
        {
            string first = Source(out _);
            string second = Source(out _);

            // Every file in folder must arrive under its own full name, unlike FtpUpload, which
            // cuts it.
            new ClsFileTransfer().FtpUploadFiles(folder, Arrivals, "login", "uploader", "Upload-Test-1", "127.0.0.1:2121");

            AssertArrived(Path.GetFileName(first), first);
            AssertArrived(Path.GetFileName(second), second);
            Assert.Equal(2, File.ReadAllLines(log).Count(l => l.StartsWith("File Name: ")));
        }

        [Fact]
        public void SFtpUploadFileUploadsAndDeletesEachFile()
        {
            string first = Source(out _);
            string second = Source(out _);
            var contents = new[] { first, second }.ToDictionary(Path.GetFileName, File.ReadAllText);

            // Logs in with the plain key; every local file must be gone afterwards.
            new ClsFileTransfer().SFtpUploadFile(folder, Arrivals, "login", 2222, "uploader", null, "127.0.0.1", true, Keys + "id_plain", "");

            Assert.Empty(Directory.GetFiles(folder));
            foreach (var file in contents)
            {
                Assert.Equal(file.Value, File.ReadAllText(Arrivals + file.Key));
            }
            // Both sides are sorted since the order of files in the folder isn't fixed.
            Assert.Equal(contents.Keys.OrderBy(n => n).Select(n => "File Name: " + n), File.ReadAllLines(log).Where(l => l.StartsWith("File Name: ")).OrderBy(n => n));
        }

        /// <summary>Accepts one message on the port of tests/App.config's mailSettings and returns the commands and data it was sent.</summary>
        private static async Task<List<string>> ReceiveOneMessage(TcpListener listener)
        {
            var lines = new List<string>();
            using (TcpClient client = await listener.AcceptTcpClientAsync())
            using (var reader = new StreamReader(client.GetStream()))
            using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
            {
                // Replies 220 on connect, 354 to DATA, 250 to the closing dot and to every other
                // command, and 221 to QUIT, which ends the loop; header and body lines between
                // DATA and the dot are recorded too.
                writer.WriteLine("220 localhost");
                bool data = false;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                    if (data)
                    {
                        // In SMTP a line holding only a dot ends the data.
                        if (line == ".")
                        {
                            data = false;
                            writer.WriteLine("250 OK");
                        }
                    }
                    else if (line == "DATA")
                    {
                        data = true;
                        writer.WriteLine("354 Go ahead");
                    }
                    else if (line == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
            }
            return lines;
        }

        [Fact]
        public void SendMailMessageReachesTheSmtpServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 2525);
            // Started before the send, so the client's connection waits in the backlog until the
            // task accepts it.
            listener.Start();
            try
            {
                // Started before SendMailMessage, which blocks until the exchange ends; starting
                // it only afterwards would leave the client waiting for a greeting that never
                // comes.
                Task<List<string>> received = ReceiveOneMessage(listener);
                SendMail.SendMailMessage("returns@bank.example", "rbi@regulator.example", "audit@bank.example", "cfo@bank.example", "CRILC return", "Attached is the return.");
                List<string> lines = received.Result;

                Assert.Contains("MAIL FROM:<returns@bank.example>", lines);
                // Each of the three addresses must get a RCPT TO; their order isn't checked, so
                // the test sorts them.
                Assert.Equal(new[] { "RCPT TO:<rbi@regulator.example>", "RCPT TO:<cfo@bank.example>", "RCPT TO:<audit@bank.example>" }, lines.Where(l => l.StartsWith("RCPT TO:")).OrderBy(l => l.Contains("rbi") ? 0 : l.Contains("cfo") ? 1 : 2));
                Assert.Contains("Subject: CRILC return", lines);
                Assert.Contains("Attached is the return.", lines);
                // No Bcc header may be written even though three recipients get RCPT TO.
                Assert.DoesNotContain(lines, l => l.StartsWith("Bcc:"));

                received = ReceiveOneMessage(listener);
                // An empty string and null for the two extra addresses must add no recipient and
                // no Cc header.
                SendMail.SendMailMessage("returns@bank.example", "rbi@regulator.example", "", null, "Nil return", "Nothing to report.");
                lines = received.Result;
                Assert.Equal(new[] { "RCPT TO:<rbi@regulator.example>" }, lines.Where(l => l.StartsWith("RCPT TO:")));
                Assert.DoesNotContain(lines, l => l.StartsWith("Cc:"));
            }
            finally
            {
                // Frees the port even when an assert fails.
                listener.Stop();
            }
        }
    }
}
