/*
 * Saves a tax return as a zip with two entries, a manifest and one document, and loads it back
 * into the tax engine. Saving goes through Write: the values become quoted CSV, the document is
 * encrypted when the return carries a password, and the zip is built in a temporary file that then
 * replaces the target. Loading goes through Read, which reverses those steps: open the zip, load
 * the manifest, find the document, check the password hash and decrypt, then parse the lines back
 * into a dictionary. A password the user enters waits in TaxContainerAuthenticationManager until
 * AddPasswordToTaxContainerReturn moves it onto the return, and InitializeTaxContainerPersistence
 * clears it along with the reminder count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.Authentication;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.TaxPersistence
{
    ///<summary>
    /// Writes and reads tax return files in the tax container format.
    ///</summary>
    public interface ITaxContainerPersistenceService
    {
        ///<summary>Gets or sets how often the user was reminded to add a password.</summary>
        int PswdReminderCount { get; set; }

        ///<summary>Sets the service up for a new return.</summary>
        void InitializeTaxContainerPersistence();

        ///<summary>Reads the file the context names into a new return.</summary>
        TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context);

        ///<summary>Writes the return to the file the context names.</summary>
        TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context);

        ///<summary>Protects the return with the password the user just entered; false when none was entered.</summary>
        bool AddPasswordToTaxContainerReturn(TaxReturnProject taxReturn);

        ///<summary>Tells whether the user should be offered to protect the active return with a password.</summary>
        bool ShowPasswordDialog();
    }

    ///<summary>
    /// The tax container: a zip holding the manifest (007's <see cref="ManifestService"/>) and the
    /// return's document, whose content is the field values as CSV ("key,value" lines after a
    /// "#template" line). A protected return's document is AES-encrypted with a key made from the
    /// password, whose hash is kept as a document attribute. IO errors are reported as
    /// <see cref="PersistenceException"/> with the matching <see cref="ContainerErrorCodes"/>.
    ///</summary>
    public class TaxContainerPersistenceService : ITaxContainerPersistenceService
    {
        /// <summary>
        /// Attribute names on the manifest document. The template id is stored in the clear, so
        /// ReadTemplateId works without the password, and the password hash lets Read reject a
        /// wrong password before decrypting.
        /// </summary>
        internal const string TemplateAttribute = "template";
        internal const string PasswordAttribute = "passwordHash";

        /// <summary>
        /// A single shared instance; the password methods work on state held by the open return and
        /// by the authentication manager singleton.
        /// </summary>
        private static readonly TaxContainerPersistenceService myInstance = new TaxContainerPersistenceService();

        ///<summary>The manifest service, opened to this assembly.</summary>
        private class ContainerManifest : ManifestService
        {
            /// <summary>
            /// Builds the manifest bytes for exactly one document with no relationships, which is
            /// all a container holds.
            /// </summary>
            internal byte[] Prepare(DocumentContext document)
            {
                return PrepareManifest(new List<DocumentContext> { document }, new List<RelationshipContext>());
            }

            /// <summary>
            /// Fills the inherited document map from manifest bytes; LoadManifest reports an
            /// InvalidOperationException from here as InvalidXSD.
            /// </summary>
            internal void Load(byte[] content)
            {
                LoadManifestDocumentsList(content);
            }

            /// <summary>
            /// Id of the document whose entity type is HOU; Write gives its document that type, so
            /// Read and ReadTemplateId find it here.
            /// </summary>
            internal string DocumentId
            {
                get { return GetDocumentId(EntityType.HOU); }
            }
        }

        ///<summary>Gets the service.</summary>
        public static TaxContainerPersistenceService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the tax engine the service works with.</summary>
        internal ITaxDataModelService TaxDataModel { get; set; } = TaxDataModelService.Instance;

        public int PswdReminderCount { get; set; }

        public void InitializeTaxContainerPersistence()
        {
            // Both the reminder count and any password entered but not yet applied belong to the
            // previous return, so a new return starts without them.
            PswdReminderCount = 0;
            TaxContainerAuthenticationManager.Instance.ResetTaxContainerAuthenticationProperties();
        }

        public bool ShowPasswordDialog()
        {
            TaxReturnProject active = TaxDataModel.ActiveTaxReturnProject;
            // True only when a return is open and has no password yet; a protected return, or no
            // open return, means no offer.
            return active != null && active.Credentials == null;
        }

        public bool AddPasswordToTaxContainerReturn(TaxReturnProject taxReturn)
        {
            // The password is taken from the authentication manager, where it waits after the user
            // enters it, not from the return.
            AuthenticationCredentialsData credentials = TaxContainerAuthenticationManager.Instance.NewCredentials;
            // Nothing changes when there is no return or the entered password is null or empty.
            if (taxReturn == null || credentials == null || string.IsNullOrEmpty(credentials.Password))
            {
                return false;
            }

            taxReturn.Credentials = credentials;
            // Marks the return as changed so the next save passes these credentials to Write and
            // encrypts the document.
            taxReturn.Dirty = true;
            // Cleared so the same password is applied only once; a second call returns false until
            // the user enters another.
            TaxContainerAuthenticationManager.Instance.NewCredentials = null;
            return true;
        }

        public TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context)
        {
            string templateId;
            // Read runs first, so a missing file, a bad container or a wrong password throws
            // before any project is created in the tax engine.
            IDictionary<string, string> values = Read(context.PersistenceName, context.Credentials, out templateId);
            // The new project uses the template id stored in the file; for example, a prior year's
            // file carries that year's id.
            TaxReturnProject project = TaxDataModel.CreateTaxReturnProject(new CreateTaxReturnProjectContext(context.RuntimeId) { GroupTemplateId = templateId });
            TaxDataModel.SetFieldValues(new TaxReturnProjectContext(project), values);
            project.PersistenceName = context.PersistenceName;
            // Credentials with an empty password are dropped, so the return counts as unprotected
            // and ShowPasswordDialog can offer a password.
            project.Credentials = context.Credentials != null && !string.IsNullOrEmpty(context.Credentials.Password) ? context.Credentials : null;
            // The content just loaded matches the file, so the project starts unchanged.
            project.Dirty = false;
            TaxReturnService.Instance.AddReturn(context.PersistenceName, templateId);
            return project;
        }

        public TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context)
        {
            // An empty persistence name goes to the engine here; the real file name is set below,
            // and only for a normal save.
            TaxReturnProject project = TaxDataModel.PersistTaxReturnProject(new PersistTaxReturnProjectContext(context.RuntimeId, context.TaxReturnProjectId, string.Empty));
            // Saves under the first group template the engine lists for this return.
            string templateId = TaxDataModel.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(context.RuntimeId) { TaxReturnProjectId = context.TaxReturnProjectId })[0].Id;
            // The document is encrypted when the project holds credentials, for example after
            // AddPasswordToTaxContainerReturn.
            Write(context.PersistenceName, templateId, TaxDataModel.GetFieldValues(context), project.Credentials);
            // A recovery file is a side copy: the project keeps its own file name and changed
            // flag, and the file is not recorded with the return service.
            if (!context.IsRecoveryFile)
            {
                project.PersistenceName = context.PersistenceName;
                project.Dirty = false;
                TaxReturnService.Instance.AddReturn(context.PersistenceName, templateId);
            }

            return project;
        }

        ///<summary>Reads the field values of a container file.</summary>
        public IDictionary<string, string> ReadFieldValues(string fileName, AuthenticationCredentialsData credentials)
        {
            string templateId;
            return Read(fileName, credentials, out templateId);
        }

        ///<summary>Reads the group template id of a container file (no password needed).</summary>
        public string ReadTemplateId(string fileName)
        {
            ContainerManifest manifest;
            // Only the manifest is read, never the document, so a protected file needs no password
            // here.
            using (ZipArchive zip = OpenForRead(fileName))
            {
                manifest = LoadManifest(zip);
            }

            return manifest.EntiyKeyToDocumentMap[manifest.DocumentId].GetAttribute(TemplateAttribute);
        }

        ///<summary>Writes a container file holding the values under the given template id (a prior year's file carries that year's id).</summary>
        public static void Write(string fileName, string templateId, IDictionary<string, string> values, AuthenticationCredentialsData credentials)
        {
            // The first line holds the template id; for id T it is #template,"T". Read skips this
            // line and takes the id from the manifest attribute instead.
            StringBuilder csv = new StringBuilder("#template,").AppendLine(Quote(templateId));
            foreach (KeyValuePair<string, string> value in values)
            {
                // Each pair becomes one line of two quoted cells; Quote escapes line breaks so
                // that a value never spans lines.
                csv.Append(Quote(value.Key)).Append(',').AppendLine(Quote(value.Value));
            }

            // A new 32-hex-digit id names both the manifest document and its zip entry on every
            // save.
            string documentId = Guid.NewGuid().ToString("N");
            byte[] content = Encoding.UTF8.GetBytes(csv.ToString());
            ManifestDocument document = new ManifestDocument(documentId) { EntityType = EntityType.HOU };
            document.SetAttribute(TemplateAttribute, templateId);
            // Null credentials or an empty password leave the content as plain UTF-8 and set no
            // hash attribute, which is how Read recognises an unprotected file.
            if (credentials != null && !string.IsNullOrEmpty(credentials.Password))
            {
                document.SetAttribute(PasswordAttribute, Hash(credentials.Password));
                content = Cipher(credentials.Password).Encrypt(content);
            }

            ContainerManifest manifest = new ContainerManifest();
            manifest.EntiyKeyToDocumentMap[documentId] = document;
            byte[] manifestContent = manifest.Prepare(new DocumentContext { EntityId = documentId, DocumentType = EntityType.HOU, DocumentContent = content });

            // The zip is written to a temporary file in the target's folder, so an error while
            // building it leaves the existing file untouched.
            string tempFile = ZipContainerHelper.GetTempFileName(fileName);
            try
            {
                // Both using blocks end before the move, so the zip is complete and the file
                // closed when it replaces the target.
                using (FileStream stream = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    AddEntry(zip, ManifestService.ManifestName, manifestContent);
                    AddEntry(zip, documentId, content);
                }

                // File.Move fails when the destination exists, so the old file is removed first.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                File.Move(tempFile, fileName);
            }
            catch (DirectoryNotFoundException e)
            {
                throw new PersistenceException(ContainerErrorCodes.DirectoryNotFound, e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                // The temporary file is removed before the error is reported; an access-denied
                // error is reported as ReadOnlyFile.
                ZipContainerHelper.TryDelete(tempFile);
                throw new PersistenceException(ContainerErrorCodes.ReadOnlyFile, e.Message, e);
            }
            catch (IOException e)
            {
                ZipContainerHelper.TryDelete(tempFile);
                // A full disk gets its own code. Other IO errors are split by whether the target
                // exists: a failed overwrite gives IOExceptionWhileSave, a failed first save
                // GenericFileIOException.
                if (TaxDataModelErrors.IsDiskFull(e))
                {
                    throw new PersistenceException(ContainerErrorCodes.DiskFull, e.Message, e);
                }

                throw new PersistenceException(File.Exists(fileName) ? ContainerErrorCodes.IOExceptionWhileSave : ContainerErrorCodes.GenericFileIOException, e.Message, e);
            }
        }

        /// <summary>
        /// Returns the field values and, through templateId, the id stored in the manifest. Throws
        /// PersistenceException for file and format errors and
        /// AuthenticationServiceOperationException for password errors.
        /// </summary>
        internal static IDictionary<string, string> Read(string fileName, AuthenticationCredentialsData credentials, out string templateId)
        {
            ContainerManifest manifest;
            byte[] content;
            // The manifest and document bytes are both read while the zip is open; every later
            // step works on memory.
            using (ZipArchive zip = OpenForRead(fileName))
            {
                manifest = LoadManifest(zip);
                ZipArchiveEntry entry = zip.GetEntry(manifest.DocumentId ?? string.Empty);
                if (entry == null)
                {
                    // A manifest that names a document the zip lacks makes the container invalid.
                    throw new PersistenceException(ContainerErrorCodes.InvalidTaxContainerFile, "No return document in " + fileName);
                }

                content = ReadEntry(entry);
            }

            ManifestDocument document = manifest.EntiyKeyToDocumentMap[manifest.DocumentId];
            string passwordHash = document.GetAttribute(PasswordAttribute);
            // A missing or empty hash attribute means the content is plain text, and any
            // credentials passed in are ignored.
            if (!string.IsNullOrEmpty(passwordHash))
            {
                if (credentials == null || string.IsNullOrEmpty(credentials.Password))
                {
                    // RequiresUserAttention means a password must be obtained from the user; Fail
                    // below means one was given and it is wrong.
                    throw new AuthenticationServiceOperationException(AuthenticationResultCode.RequiresUserAttention, "The file is protected by a password: " + fileName);
                }

                // The entered password is hashed the same way Write hashed it, and the two base64
                // strings are compared.
                if (Hash(credentials.Password) != passwordHash)
                {
                    throw new AuthenticationServiceOperationException(AuthenticationResultCode.Fail, "Wrong password for " + fileName);
                }

                content = Cipher(credentials.Password).Decrypt(content);
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            templateId = document.GetAttribute(TemplateAttribute);
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(content)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    List<string> cells = Unquote(line);
                    // Every line must parse to exactly two cells. An empty line gives one cell and
                    // an unquoted comma gives three, and either rejects the whole file.
                    if (cells.Count != 2)
                    {
                        throw new PersistenceException(ContainerErrorCodes.InvalidTaxContainerFile, "Bad line in " + fileName);
                    }

                    // The #template line is dropped because the id came from the manifest above;
                    // when a key repeats, the last line wins.
                    if (cells[0] != "#template")
                    {
                        values[cells[0]] = cells[1];
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Maps opening errors to container error codes. The IOException subclasses are caught
        /// before IOException itself, or they would all become GenericFileIOException.
        /// </summary>
        private static ZipArchive OpenForRead(string fileName)
        {
            try
            {
                // Opened read-only with read sharing, so other readers can open the file at the
                // same time but writers cannot.
                return new ZipArchive(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), ZipArchiveMode.Read);
            }
            catch (DirectoryNotFoundException e)
            {
                throw new PersistenceException(ContainerErrorCodes.DirectoryNotFound, e.Message, e);
            }
            catch (FileNotFoundException e)
            {
                throw new PersistenceException(ContainerErrorCodes.FileNotFound, e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new PersistenceException(ContainerErrorCodes.ReadOnlyFileOpen, e.Message, e);
            }
            catch (InvalidDataException e)
            {
                // Raised when the file is not a readable zip.
                throw new PersistenceException(ContainerErrorCodes.InvalidTaxContainerFile, e.Message, e);
            }
            catch (IOException e)
            {
                throw new PersistenceException(ContainerErrorCodes.GenericFileIOException, e.Message, e);
            }
        }

        private static ContainerManifest LoadManifest(ZipArchive zip)
        {
            // A zip without the manifest entry, or whose manifest names no document, is rejected
            // here, so callers can rely on DocumentId being set.
            ZipArchiveEntry entry = zip.GetEntry(ManifestService.ManifestName);
            if (entry == null)
            {
                throw new PersistenceException(ContainerErrorCodes.InvalidTaxContainerFile, "No manifest");
            }

            ContainerManifest manifest = new ContainerManifest();
            try
            {
                manifest.Load(ReadEntry(entry));
            }
            catch (InvalidOperationException e)
            {
                throw new PersistenceException(ContainerErrorCodes.InvalidXSD, e.Message, e);
            }

            if (string.IsNullOrEmpty(manifest.DocumentId))
            {
                throw new PersistenceException(ContainerErrorCodes.InvalidTaxContainerFile, "No return document in the manifest");
            }

            return manifest;
        }

        private static void AddEntry(ZipArchive zip, string name, byte[] content)
        {
            using (Stream stream = zip.CreateEntry(name).Open())
            {
                stream.Write(content, 0, content.Length);
            }
        }

        /// <summary>
        /// Copies the whole entry into memory, so the bytes stay usable after the archive is
        /// closed.
        /// </summary>
        private static byte[] ReadEntry(ZipArchiveEntry entry)
        {
            using (Stream stream = entry.Open())
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Base64 of SHA-256 over a fixed prefix plus the UTF-8 password; Write stores this and
        /// Read compares against it, so both must keep the same prefix.
        /// </summary>
        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes("quaroria:" + password)));
            }
        }

        private static IEncryptionProvider Cipher(string password)
        {
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(password);
                // The AES provider is built from two digests of the UTF-8 password, MD5 first and
                // SHA-256 second; the same password therefore always gives the same setup for
                // Write and Read.
                return new AESEncryptionProvider(md5.ComputeHash(bytes), sha.ComputeHash(bytes));
            }
        }

        private static string Quote(string value)
        {
            // Wraps the value in quotes: backslashes and quotes are doubled, CR and LF become \r
            // and \n, and null becomes empty. For example, a"b, a line break, then c gives
            // "a""b\nc".
            return "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\"\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        /// <summary>
        /// Reverses Quote for one line. Commas outside quotes split cells, a doubled quote inside
        /// quotes is one quote, and a backslash takes the next character, with n and r turned back
        /// into line breaks. For example, "k","a""b" gives k and a"b.
        /// </summary>
        private static List<string> Unquote(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    // Checked before the closing-quote case, so "" inside quotes is read as a
                    // literal quote and not as the end of the cell.
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else if (c == '\\' && i + 1 < line.Length)
                    {
                        // Skips the backslash; a backslash that ends the line has nothing after it
                        // and is kept as is by the last branch.
                        i++;
                        cell.Append(line[i] == 'n' ? '\n' : line[i] == 'r' ? '\r' : line[i]);
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Clear();
                }
                else
                {
                    // Characters outside quotes are kept, so unquoted cells also parse.
                    cell.Append(c);
                }
            }

            // The last cell has no comma after it; an empty line still yields one empty cell.
            cells.Add(cell.ToString());
            return cells;
        }
    }

    ///<summary>
    /// Holds the password the user entered for the open return until it is applied.
    ///</summary>
    public class TaxContainerAuthenticationManager
    {
        private static readonly TaxContainerAuthenticationManager myInstance = new TaxContainerAuthenticationManager();

        ///<summary>Gets the manager.</summary>
        public static TaxContainerAuthenticationManager Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the password entered and not yet applied.</summary>
        public AuthenticationCredentialsData NewCredentials { get; set; }

        ///<summary>Forgets the password entered.</summary>
        public void ResetTaxContainerAuthenticationProperties()
        {
            NewCredentials = null;
        }
    }

    ///<summary>
    /// File helpers of the container writer.
    ///</summary>
    public static class ZipContainerHelper
    {
        ///<summary>A temporary file name in the folder of the given file.</summary>
        public static string GetTempFileName(string fileName)
        {
            // The path is made absolute first, so a bare file name gets the current folder rather
            // than an empty directory.
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            // For example, a.tax gives ~a.tax.<first 8 hex digits of a new GUID>.tmp in the same
            // folder as the target.
            return Path.Combine(folder, "~" + Path.GetFileName(fileName) + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmp");
        }

        ///<summary>Deletes a file; false when it could not be deleted.</summary>
        public static bool TryDelete(string fileName)
        {
            try
            {
                // A file that is already gone counts as deleted.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                return true;
            }
            catch (IOException)
            {
                // IO and access errors are swallowed; this is called while handling another error,
                // and that original error is the one reported.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
