/*
 * Holds one entry built from a PresGGRendTempoDto as a model assigned through SetProperty. Minute
 * counts are stored as shorts and turned into hour text on each read through
 * TimeHelpers.GetHourFromMinutes, and the approval flag is derived from LivelloApprovazione the
 * same way, with no stored copy.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;

using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
	public class StrRendCont : ViewModelBase
    {
        /// <summary>
        /// Null Minuti, MinutiDa, MinutiA and LivelloApprovazione become 0; DateKey is the dto's
        /// PresGGData and Id its IDRend.
        /// </summary>
        public static StrRendCont CreateFromDto(PresGGRendTempoDto dto)
        {
            return new StrRendCont
            {
                DateKey = dto.PresGGData,
                IDDipWeb = dto.IDDipWeb,
                Minuti = dto.Minuti ?? 0,
                MinutiDa = dto.MinutiDa ?? 0,
                MinutiA = dto.MinutiA ?? 0,
                Note = dto.Note,
                LivelloApprovazione = dto.LivelloApprovazione ?? 0,
                Id = dto.IDRend,
                IDPresCau = dto.IDPresCau,
                PresCauDescriz = dto.PresCauDescriz,
                FlagRendTipoInput = dto.FlagRendTipoInput,
            };
        }

        private byte _FlagRendTipoInput;
        public byte FlagRendTipoInput
        {
            get => _FlagRendTipoInput;
            set => SetProperty(ref _FlagRendTipoInput, value);
        }

        private string _IDPresCau;
        public string IDPresCau
        {
            get => _IDPresCau;
            set => SetProperty(ref _IDPresCau, value);
        }

        private string _PresCauDescriz;
        public string PresCauDescriz
        {
            get => _PresCauDescriz;
            set => SetProperty(ref _PresCauDescriz, value);
        }

        private long _IDDipWeb;
        public long IDDipWeb
        {
            get => _IDDipWeb;
            set => SetProperty(ref _IDDipWeb, value);
        }

        private short _Minuti;
        public short Minuti
        {
            get => _Minuti;
            set => SetProperty(ref _Minuti, value);
        }

        /// <summary>
        /// Computed from Minuti each time it is read; it has no backing field of its own.
        /// </summary>
        public string Ore => TimeHelpers.GetHourFromMinutes(Minuti);

        private short _MinutiDa;
        public short MinutiDa
        {
            get => _MinutiDa;
            set => SetProperty(ref _MinutiDa, value);
        }

        public string OreDa => TimeHelpers.GetHourFromMinutes(MinutiDa);
        /// <summary>
        /// Prefixes the start hour text with a fixed literal label, not a LangRes resource;
        /// OreADescriz does the same for the end hour.
        /// </summary>
        public string OreDaDescriz => "Dalle: " + OreDa;

        private short _MinutiA;
        public short MinutiA
        {
            get => _MinutiA;
            set => SetProperty(ref _MinutiA, value);
        }

        public string OreA => TimeHelpers.GetHourFromMinutes(MinutiA);
        public string OreADescriz => "Alle: " + OreA;

        private DateTime _DateKey;
        public DateTime DateKey
        {
            get => _DateKey;
            set => SetProperty(ref _DateKey, value);
        }

        private string _Note;
        public string Note
        {
            get => _Note;
            set => SetProperty(ref _Note, value);
        }

        private Guid _Id;
        public Guid Id
        {
            get => _Id;
            set => SetProperty(ref _Id, value);
        }

        private int _LivelloApprovazione;
        public int LivelloApprovazione
        {
            get => _LivelloApprovazione;
            set => SetProperty(ref _LivelloApprovazione, value);
        }

        /// <summary>
        /// Same thresholds as ActListItemModel but with no -3 case: -2 gives -1, 3 gives 0 and 5 or
        /// more gives 1.
        /// </summary>
        public int FlagApprovata
        {
            get
            {
                if (LivelloApprovazione < 0)
                {
                    return -1;
                }
                if (LivelloApprovazione >= 5)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
