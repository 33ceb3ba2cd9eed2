// Stand-in for the interview back end (the service that hands the player its flow definitions and
// keeps the interview's answers): flow definitions are JSON files in a folder, one per flow, named
// by topic; the answers are one JSON text, read and written through the store the host gives (the
// open return).
namespace Intuit.Dalvevik.Quaroria.Fuego.Stubs
{
    using System;
    using System.IO;
    using System.Linq;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Reads flow definitions ("&lt;topic&gt;.json", each {"id", "topic", "start", "data", "views"})
    /// from a folder and keeps the answers sent with each request in the given store.
    /// </summary>
    public class FileInterviewService : IInterviewService
    {
        private readonly string myFlowFolder;

        private readonly Func<string> myReadAnswers;

        private readonly Action<string> myWriteAnswers;

        public FileInterviewService(string flowFolder, Func<string> readAnswers, Action<string> writeAnswers)
        {
            myFlowFolder = flowFolder;
            myReadAnswers = readAnswers;
            myWriteAnswers = writeAnswers;
        }

        /// <summary>
        /// The topic's flow when no screen and no outcome are asked for; the flow holding the
        /// screen for a jump; nothing when the outcome ends the topic. The answers in the request
        /// are saved first and become the flow's data.
        /// </summary>
        public string GetFlowDefinition(FlowRequest request, string screenId)
        {
            var answers = LoadAnswers();
            var sent = string.IsNullOrEmpty(request.DataJson) ? null : JObject.Parse("{" + request.DataJson + "}")["data"] as JObject;
            if (sent != null && sent.HasValues)
            {
                answers.Merge(sent, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge });
                myWriteAnswers(answers.ToString(Formatting.None));
            }

            switch (request.OutCome ?? string.Empty)
            {
                case "dataSaveOnly":
                    return new JObject { { "data", answers } }.ToString();
                case "doneWithTopic":
                case "backBeforeTopic":
                    return string.Empty;
            }

            JObject flow;
            if (!string.IsNullOrEmpty(screenId))
            {
                flow = Directory.GetFiles(myFlowFolder, "*.json").Select(f => JObject.Parse(File.ReadAllText(f)))
                    .FirstOrDefault(f => f["views"] != null && f["views"][screenId] != null);
                if (flow == null)
                {
                    throw new InvalidOperationException("No flow holds the screen " + screenId);
                }

                flow["start"] = screenId;
            }
            else
            {
                var path = Path.Combine(myFlowFolder, request.Topic + ".json");
                if (!File.Exists(path))
                {
                    throw new InvalidOperationException("No flow for the topic " + request.Topic);
                }

                flow = JObject.Parse(File.ReadAllText(path));
            }

            var data = flow["data"] as JObject ?? new JObject();
            data.Merge(answers, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            flow["data"] = data;
            return flow.ToString();
        }

        private JObject LoadAnswers()
        {
            string answers = myReadAnswers();
            return string.IsNullOrEmpty(answers) ? new JObject() : JObject.Parse(answers);
        }
    }
}
