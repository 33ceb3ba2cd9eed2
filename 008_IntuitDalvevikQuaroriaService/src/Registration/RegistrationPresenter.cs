using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Intuit.Dalvevik.Quaroria.Service.Registration
{
    ///<summary>
    /// Whether the product must be registered before a return is started or opened.
    ///</summary>
    public class RegistrationService
    {
        private static readonly RegistrationService myInstance = new RegistrationService();

        ///<summary>Gets the service.</summary>
        public static RegistrationService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets a value indicating whether this edition forces registration.</summary>
        public bool RegistrationForced { get; set; }

        ///<summary>Gets or sets a value indicating whether the product was registered.</summary>
        public bool RegistrationSuccessful { get; set; }

        ///<summary>Gets a value indicating whether registration is still required.</summary>
        public bool RegistrationRequired
        {
            get { return RegistrationForced && !RegistrationSuccessful; }
        }
    }

    ///<summary>
    /// A survey question with its answers (answer key to answer text).
    ///</summary>
    public class Question
    {
        private readonly Dictionary<string, string> myAnswers = new Dictionary<string, string>();

        ///<summary>Gets or sets the question id.</summary>
        public string MyQuestionId { get; set; }

        ///<summary>Gets or sets the question text.</summary>
        public string MyQuestion { get; set; }

        ///<summary>Gets the answers.</summary>
        public IDictionary<string, string> Answers
        {
            get { return myAnswers; }
        }
    }

    ///<summary>
    /// The registration survey.
    ///</summary>
    public class SurveyQuestions
    {
        private readonly List<Question> myQuestions = new List<Question>();

        ///<summary>Gets the questions.</summary>
        public IList<Question> Questions
        {
            get { return myQuestions; }
        }
    }

    ///<summary>
    /// What the user enters to register.
    ///</summary>
    public class RegistrationUserData
    {
        ///<summary>Gets or sets the file the survey is read from.</summary>
        public static string SurveyFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "survey.xml");

        public string FirstNameValue { get; set; }
        public string MiddleInitialValue { get; set; }
        public string LastNameValue { get; set; }
        public string Address1Value { get; set; }
        public string Address2Value { get; set; }
        public string CityValue { get; set; }
        public string StateValue { get; set; }
        public string ZipCodeValue { get; set; }
        public string EmailAddressValue { get; set; }
        public string DayPhoneNumberValue { get; set; }
        public string BusinessNameValue { get; set; }
        public string PositionValue { get; set; }
        public string Question1Value { get; set; }
        public string Question2Value { get; set; }
        public string Question3Value { get; set; }

        ///<summary>Gets the survey read by <see cref="ReadSurvey"/>.</summary>
        public SurveyQuestions MySurveyQuestions { get; private set; } = new SurveyQuestions();

        ///<summary>
        /// Reads the survey (survey/question[@id,@trial]/answer[@key]); questions marked
        /// trial="false" are left out of a trial, those marked trial="true" out of a paid product.
        ///</summary>
        public void ReadSurvey(bool isTrial)
        {
            MySurveyQuestions = new SurveyQuestions();
            if (!File.Exists(SurveyFile))
            {
                return;
            }

            foreach (XElement q in XDocument.Load(SurveyFile).Root.Elements("question"))
            {
                string trial = (string)q.Attribute("trial");
                if (trial != null && bool.Parse(trial) != isTrial)
                {
                    continue;
                }

                Question question = new Question { MyQuestionId = (string)q.Attribute("id"), MyQuestion = (string)q.Attribute("text") };
                foreach (XElement a in q.Elements("answer"))
                {
                    question.Answers[(string)a.Attribute("key")] = a.Value;
                }

                MySurveyQuestions.Questions.Add(question);
            }
        }
    }

    ///<summary>
    /// Submits a registration and keeps its outcome.
    ///</summary>
    public class RegistrationPresenter
    {
        private volatile bool myAbort;

        ///<summary>Gets the data being registered.</summary>
        public RegistrationUserData RegUserData { get; private set; } = new RegistrationUserData();

        ///<summary>Marks whether a pending submit should not call back.</summary>
        public void SetSubmitToAbortCallback(bool abort)
        {
            myAbort = abort;
        }

        ///<summary>Records whether registration succeeded.</summary>
        public void SetRegistrationSuccessfulFlag(bool success)
        {
            if (success)
            {
                RegistrationService.Instance.RegistrationSuccessful = true;
            }
        }

        ///<summary>
        /// Sends the data to the registration server, then calls back with (success, error)
        /// unless the submit was aborted meanwhile.
        ///</summary>
        public void Submit(Action<bool, bool> callback, RegistrationUserData data)
        {
            myAbort = false;
            bool success = false;
            bool error = false;
            try
            {
                success = RegistrationServer.Instance.Register(data);
            }
            catch (IOException)
            {
                error = true;
            }

            if (!myAbort && callback != null)
            {
                callback(success, error);
            }
        }
    }
}
