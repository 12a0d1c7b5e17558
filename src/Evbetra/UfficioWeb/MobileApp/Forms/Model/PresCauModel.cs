/*
 * Holds one cause as a model whose properties are assigned through the ViewModelBase SetProperty
 * helper, built from a PresCauDto by CreateFromDto.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;

using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    public class PresCauModel : ViewModelBase
    {
        /// <summary>
        /// Takes Descriz from dto.EnsureDesc rather than a raw description field, and maps a null
        /// FlagRendTipoInput to 0.
        /// </summary>
        public static PresCauModel CreateFromDto(PresCauDto dto)
        {
            return new PresCauModel
            {
                IDPresCau = dto.IDPresCau,
                Descriz = dto.EnsureDesc,
                FlagRendTipoInput = dto.FlagRendTipoInput ?? 0,
            };
        }

        private string _IDPresCau;
        public string IDPresCau
        {
            get => _IDPresCau;
            set => SetProperty(ref _IDPresCau, value);
        }

        private string _Descriz;
        public string Descriz
        {
            get => _Descriz;
            set => SetProperty(ref _Descriz, value);
        }

        private byte _FlagRendTipoInput;
        public byte FlagRendTipoInput
        {
            get => _FlagRendTipoInput;
            set => SetProperty(ref _FlagRendTipoInput, value);
        }
    }
}
