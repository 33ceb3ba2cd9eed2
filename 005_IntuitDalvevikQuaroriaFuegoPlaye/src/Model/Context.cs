/*
 * Player context settings such as tax year, offering, OS, language and age. Every value, the year
 * and age included, is kept as a string and is not parsed here.
 */
using System;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Model
{
    public class Context
    {
        public string TaxYear { get; set; }

        public string Offering { get; set; }

        public string OS { get; set; }

        public string Form { get; set; }
        public string Lang { get; set; }
        public string Version { get; set; }

        public string Recipe { get; set; }
        public string Occupation { get; set; }
        public string Age { get; set; }
    }
}
