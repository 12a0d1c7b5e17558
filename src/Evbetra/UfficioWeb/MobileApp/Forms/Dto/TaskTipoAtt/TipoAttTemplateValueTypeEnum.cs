namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt
{
    /// <summary>
    /// Codes of AziTipoAttivitaTemplateDto.TipoAttInfoValueType.
    /// </summary>
    public enum TipoAttTemplateValueTypeEnum
    {
        Value = 1,
        Selection = 2
    }
}
