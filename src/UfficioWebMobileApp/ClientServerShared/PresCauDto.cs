/*
 * Describes one PresCau record keyed by IDUffWeb and IDPresCau. It has many flag and setting
 * fields, a computed EnsureDesc label, and optional leave-of-absence type details.
 */
using System;
using System.Collections.Generic;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class PresCauDto
    {
        public Guid IDUffWeb { get; set; }
        public string IDPresCau { get; set; }
        public string Descriz { get; set; }
        public string DescrizBreve { get; set; }
        public string Note { get; set; }
        public string TipoCau { get; set; }
        public string TipoCauDescriz { get; set; }
        public string FlagStampa { get; set; }
        public string FlagExport { get; set; }
        public string TipoArrot { get; set; }
        /// <summary>
        /// The flag fields mix short?, byte? and string types, so a comparison must use the
        /// matching type. Null means the value was not supplied, and a lifted comparison with a
        /// number is false for null.
        /// </summary>
        public short? FlagMON { get; set; }
        public short? FlagASS { get; set; }
        public short? FlagSTR { get; set; }
        public short? FlagCompAssStrao { get; set; }
        public short? TipoRetInd { get; set; }
        public short? M2GApplicaSoglia { get; set; }
        public short? M2GSogliaG { get; set; }
        public short? M2GSogliaMG { get; set; }
        public short? FlagNoWeb { get; set; }
        public short? FlagRichiestaAut { get; set; }
        public short? FlagNotaSpese { get; set; }
        public short? FlagTermCau { get; set; }
        public byte? TipoCauSpesa { get; set; }
        public byte? FlagForzaAutStr { get; set; }
        public byte? FlagImporti { get; set; }
        public string FlagInput { get; set; }
        public byte? FlagAutoApprovata { get; set; }
        public byte? TipoTrasf { get; set; }
        public byte? TipoRetDif { get; set; }
        public byte? FlagRetroattiva { get; set; }
        public byte? FlagTipoRendWeb { get; set; }
        public byte? FlagRendToCart { get; set; }
        public byte? FlagRendTipoInput { get; set; }
        public byte? FlagRicAutDisableMultiPeriodo { get; set; }
        public byte? FlagRicAutDisableInteraGG { get; set; }
        public byte? FlagRicAutTipoQta { get; set; }
        public short? GiorniRetroattivi { get; set; }
        public byte? FlagPubblicaToWeb { get; set; }
        public byte? FlagRicAutDisableMP { get; set; }
        public byte? FlagNotaSpeseFissa { get; set; }
        /// <summary>
        /// Both amounts are decimal?, so null and zero stay distinct.
        /// </summary>
        public decimal? NotaSpeseValore { get; set; }
        public decimal? NotaSpeseValoreMax { get; set; }
        public short? GiorniAutoApprovazione { get; set; }
        public bool? AllDip { get; set; }
        /// <summary>
        /// Returns DescrizBreve if it is not null, empty or whitespace, otherwise Descriz under the
        /// same test, otherwise IDPresCau as is, even when that is blank. For example, DescrizBreve
        /// " " with Descriz "A" yields "A". The value is recomputed on every read and cannot be
        /// set.
        /// </summary>
        public string EnsureDesc { 
            get 
            {
                if (!String.IsNullOrWhiteSpace(DescrizBreve)) return DescrizBreve;
                if (!String.IsNullOrWhiteSpace(Descriz)) return Descriz;
                return IDPresCau;
            } 
        }

        /// <summary>
        /// Defaults to null rather than an empty sequence.
        /// </summary>
        public IEnumerable<int> TipiPeriodo { get; set; }

        //LeaveOfAbsenceType metadata info (if available)
        public Guid? LeaveOfAbsenceTypeId { get; set; }
        public string LeaveOfAbsenceTypeDescription { get; set; }
        /// <summary>
        /// These two are plain bools, so they read false when the type metadata is absent and
        /// LeaveOfAbsenceTypeId is null. A false value alone does not show that the metadata was
        /// sent.
        /// </summary>
        public bool LeaveOfAbsenceTypePriorRequest { get; set; }
        public bool IsLeaveOfAsenceTypeManagedByCompany { get; set; }
    }

}
