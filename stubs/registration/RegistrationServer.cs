// Stands in for the registration server: a registration is accepted when it names the user and
// an e-mail address, and is appended to a local file of registrations.
using System;
using System.IO;

namespace Intuit.Dalvevik.Quaroria.Service.Registration
{
    ///<summary>
    /// The registration server.
    ///</summary>
    public class RegistrationServer
    {
        private static readonly RegistrationServer myInstance = new RegistrationServer();

        ///<summary>Gets the server.</summary>
        public static RegistrationServer Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the file registrations are written to.</summary>
        public string RegistrationsFile { get; set; } = Path.Combine(Path.GetTempPath(), "Quaroria", "registrations.txt");

        ///<summary>Registers the user; false when the name or e-mail address is missing.</summary>
        public bool Register(RegistrationUserData data)
        {
            if (data == null || string.IsNullOrEmpty(data.LastNameValue) || string.IsNullOrEmpty(data.EmailAddressValue))
            {
                return false;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(RegistrationsFile));
            File.AppendAllText(RegistrationsFile, string.Join("\t", data.FirstNameValue, data.LastNameValue, data.EmailAddressValue, data.ZipCodeValue) + Environment.NewLine);
            return true;
        }
    }
}
