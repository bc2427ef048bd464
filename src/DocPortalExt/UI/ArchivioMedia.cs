/*
 * Two plain value types carry data with no logic. One holds a verification outcome with a flag,
 * two timestamps and a signer name; the other holds a holder's CF, denomination and PIVA strings.
 */
using System;

namespace DocPortalExt.UI
{
    /// <summary>
    /// As a struct, it is copied on assignment, so setting a property on a copy leaves the original
    /// unchanged; unset dates stay at DateTime.MinValue and Signer stays null.
    /// </summary>
    internal struct ArchivioMediaCNIPA
    {
        bool verified;
        DateTime dateMark;
        DateTime dateSign;
        string signer;

        public bool Verified { get { return verified; } set { verified = value; } }
        public DateTime DateMark { get { return dateMark; } set { dateMark = value; } }
        public DateTime DateSign { get { return dateSign; } set { dateSign = value; } }
        public string Signer { get { return signer; } set { signer = value; } }
    }

    /// <summary>
    /// Fields default to null in a default-constructed instance, since no constructor fills them.
    /// </summary>
    internal struct ArchivioMediaTitolare
    {
        string cf;
        string denominazione;
        string piva;
        public string CF { get { return cf; } set { cf = value; } }
        public string Denomination { get { return denominazione; } set { denominazione = value; } }
        public string PIVA { get { return piva; } set { piva = value; } }

    }
}
