using System;


namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// SecurityData class which encapsulates information related to IO password security.
    /// </summary>
    public class SecurityData
    {
        /// <summary>
        /// The six fields map one to one onto Manifest.Security: password holds hashedPassword and
        /// answer holds hashedAnswer.
        /// </summary>
        private string type;
        private string version;
        private string hashedPassword;
        private string encryptedPassword;
        private string securityQuestion;
        private string hashedAnswer;

        /// <summary>
        /// Type of IO Container.
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Version of HOU.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        /// <summary>
        /// Password of the IO container in cipher text.
        /// </summary>
        public string HashedPassword
        {
            get
            {
                return hashedPassword;
            }
            set
            {
                hashedPassword = value;
            }
        }

        /// <summary>
        /// Encrypted password of the IO container.
        /// </summary>
        public string EncryptedPassword
        {
            get
            {
                return encryptedPassword;
            }
            set
            {
                encryptedPassword = value;
            }
        }

        /// <summary>
        /// Security question.
        /// </summary>
        public string SecurityQuestion
        {
            get
            {
                return securityQuestion;
            }
            set
            {
                securityQuestion = value;
            }
        }

        /// <summary>
        /// Security answer in cipher text
        /// </summary>
        public string HashedAnswer
        {
            get
            {
                return hashedAnswer;
            }
            set
            {
                hashedAnswer = value;
            }
        }

        /// <summary>
        /// This function loads security data from Manifest.Security.
        /// </summary>
        /// <param name="sec"></param>
        internal protected void LoadSecurityInformation(Security sec)
        {
            // sec must be non-null; ManifestService calls this only after checking the security
            // node.
            type = sec.type;
            version = sec.version;
            // The XML element names differ from the property names: password feeds HashedPassword
            // and answer feeds HashedAnswer.
            HashedPassword = sec.password;
            EncryptedPassword = sec.encryptedPassword;
            SecurityQuestion = sec.question;
            HashedAnswer = sec.answer;
        }

        /// <summary>
        /// This function sets Manifest.Security from SecurityData object.
        /// </summary>
        internal protected Security SetSecurity()
        {
            // This is the inverse of LoadSecurityInformation, so a load followed by a set
            // reproduces all six values. Null values are omitted by XmlSerializer.
            Security sec = new Security();
            sec.type = type;
            sec.version = version;
            sec.password = hashedPassword;
            sec.encryptedPassword = encryptedPassword;
            sec.question = securityQuestion;
            sec.answer = hashedAnswer;
            
            return sec;
        }
    }
}
