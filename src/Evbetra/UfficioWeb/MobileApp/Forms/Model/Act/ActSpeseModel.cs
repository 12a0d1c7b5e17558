/*
 * Turns one expense DTO into display-ready text and visibility flags, all computed once in the
 * constructor from the DTO and the caller's date flag.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Act
{
    public class ActSpeseModel
    {
        public ActSpeseModel(ActSpeseDto sourceActSpese, bool isDataSpesaVisible)
        {
            // Requires DataSpesa to hold a value; a null date throws here.
            DataSpesaDescription = sourceActSpese.DataSpesa.Value.ToShortDateString();
            // Falls back to the full description when the short one is null or empty.
            PresCauDescrizBreve =
                !string.IsNullOrEmpty(sourceActSpese.PresCauDescrizBreve) ? sourceActSpese.PresCauDescrizBreve : sourceActSpese.PresCauDescriz;
            Qta = sourceActSpese.Qta.GetValueOrDefault();

            // Without a plate the text ends in a space, for example "Van " rather than "Van
            // (AB123)"; with neither field the text is " ".
            AutomezzoDescription = sourceActSpese.AutomezzoDescriz + " " + (!string.IsNullOrWhiteSpace(sourceActSpese.AutomezzoTarga) ? "(" + sourceActSpese.AutomezzoTarga + ")" : string.Empty);

            // Whitespace-only text such as " " keeps the vehicle line hidden.
            IsAutomezzoDescriptionVisible = !string.IsNullOrWhiteSpace(AutomezzoDescription);

            // A null value becomes zero, formatted as currency for the current culture.
            ValoreDescription = sourceActSpese.Valore.GetValueOrDefault().ToString("C");
            Note = sourceActSpese.Note;
            DocumentId = sourceActSpese.DocumentID;

            IsDataSpesaVisible = isDataSpesaVisible;
            // A null quantity becomes 0, so it stays hidden, as does 1.
            IsQtaVisible = Qta > 1;
            IsNoteVisible = !string.IsNullOrWhiteSpace(Note);
            IsAttachmentVisible = DocumentId.HasValue;

        }

        public string DataSpesaDescription { get; set; }
        public bool IsDataSpesaVisible { get; set; }
        public string PresCauDescrizBreve { get; set; }
        public float Qta { get; set; }
        public bool IsQtaVisible { get; set; }
        public string AutomezzoDescription { get; set; }
        public bool IsAutomezzoDescriptionVisible { get; set; }
        public string ValoreDescription { get; set; }
        public string Note { get; set; }
        public bool IsNoteVisible { get; set; }
        public Guid? DocumentId { get; set; }
        public bool IsAttachmentVisible { get; set; }
    }
}
