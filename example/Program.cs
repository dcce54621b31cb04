/*
 * Plays a caller's part: saves a job with its two credentials and one user mapping, keeping the
 * client secret encrypted, reads the job back, logs a line, records copied item IDs for one folder
 * and prints the count and the size of the saved job file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CommonAPI;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// The same password has to be passed to Encrypt and to Decrypt; CryptoServiceTests expect
        /// a CryptographicException when Decrypt is given a different one.
        /// </summary>
        private const string Password = "example-password";

        public static void Main()
        {
            // Only the source credential gets a ClientSecret, stored as an encrypted token rather
            // than as plain text, so the XML file never holds "secret-1" itself; the destination
            // credential's ClientSecret is left unset.
            var job = new Job
            {
                Id = "example-job",
                Name = "Contoso to Fabrikam",
                SourceCredential = new Credential { TenantId = "tenant-1", ClientId = "client-1", ClientSecret = CryptoService.Encrypt("secret-1", Password), Domain = "contoso.com" },
                DestinationCredential = new Credential { TenantId = "tenant-2", ClientId = "client-2", Domain = "fabrikam.com" },
                UserMappingList = new List<UserMapping>
                {
                    new UserMapping { SourceUser = new User { UserId = "alice@contoso.com" }, DestinationUser = new User { UserId = "alice@fabrikam.com" } }
                },
                isEmailSelected = true
            };

            var serializer = new XmlSerializer(typeof(Job));
            string jobFile = PathHelper.GetJobFilePath();
            // The using block disposes the writer, which flushes and closes the file before the
            // reader below opens it; without it the read could see a partly written file or fail
            // to open it.
            using (var writer = new StreamWriter(jobFile))
            {
                serializer.Serialize(writer, job);
            }
            Job saved;
            using (var reader = new StreamReader(jobFile))
            {
                saved = (Job)serializer.Deserialize(reader);
            }
            // The console line prints only whether the decrypted value matches, so the secret
            // itself is never written out.
            string secret = CryptoService.Decrypt(saved.SourceCredential.ClientSecret, Password);
            Console.WriteLine($"Job {saved.Id} read back from {jobFile}; source secret decrypted: {secret == "secret-1"}");

            var log = new LogGenerator("Example", saved.Id);
            log.WriteLog("Job saved: " + saved.Name);

            // Index 0 relies on the single mapping surviving the XML round trip; an empty list
            // would throw ArgumentOutOfRangeException here.
            UserMapping mapping = saved.UserMappingList[0];
            // The database is chosen by domain, source user, destination user, item type and
            // folder, so another folder of the same pair keeps its own IDs.
            var db = new ItemsDb(saved.SourceCredential.Domain, mapping.SourceUser.UserId, mapping.DestinationUser.UserId, TypeEnum.Email, "Inbox", log);
            // The three IDs are all distinct, so none is dropped as a duplicate of another.
            foreach (string itemId in new[] { "msg-1", "msg-2", "msg-3" })
            {
                db.InsertItems(itemId);
            }
            Console.WriteLine("Items recorded for Inbox: " + db.GetItemCount());

            // FormatBytes picks the largest unit that fits; for example, a 1536-byte file prints
            // as "1.5 KB".
            Console.WriteLine("Job file size: " + SizeConverter.FormatBytes(new FileInfo(jobFile).Length));
        }
    }
}
