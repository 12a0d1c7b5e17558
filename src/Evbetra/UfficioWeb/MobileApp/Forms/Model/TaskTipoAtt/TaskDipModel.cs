/*
 * Builds the display values of one assigned task, either from a TaskDipDto or from a TaskGGDipDto,
 * and folds the task's extra values into one comma-separated text through SaveTaskValues, which
 * both DTO constructors call last. The icon and background color are fixed for every instance.
 */
using System;
using System.Collections.Generic;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;

using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt
{
    public class TaskDipModel
    {
        public TaskDipModel()
        {
        }

        public TaskDipModel(TaskDipDto taskDip, List<TaskValuesDto> taskValues)
        {
            IDTask = taskDip.IDTask;
            TaskTipoAttDescriz = taskDip.TaskTipoAttExtendedDescriz;
            // Falls back to the extended type description when the task's own description is null
            // or whitespace.
            TaskDescriz = !string.IsNullOrWhiteSpace(taskDip.TaskDescriz) ? taskDip.TaskDescriz : taskDip.TaskTipoAttExtendedDescriz;
            OreProg = taskDip.OreProg;
            // Appends the dd/MM start and end in brackets whenever TaskDataFine is after
            // TaskDataInizio, even by less than a day; with OreProg '8' and equal dates the text
            // is '8 h'.
            OreProgDescription = taskDip.OreProg + " h" + ((taskDip.TaskDataFine.Value - taskDip.TaskDataInizio.Value).TotalDays > 0 ? $" ({taskDip.TaskDataInizio.Value.ToString("dd/MM")}-{taskDip.TaskDataFine.Value.ToString("dd/MM")})" : string.Empty);
            SaveTaskValues(taskValues);
        }

        public TaskDipModel(TaskGGDipDto taskGGDip, List<TaskValuesDto> taskValues)
        {
            IDTask = taskGGDip.IDTask.Value;
            TaskTipoAttDescriz = taskGGDip.TipoAttExtendedDescriz;
            // This path takes the description from Note and leaves OreProgDescription null.
            TaskDescriz = taskGGDip.Note;
            OreProg = taskGGDip.OreProg;
            SaveTaskValues(taskValues);
        }

        public Guid IDTask { get; set; }
        public string TaskTipoAttDescriz { get; set; }
        public string TaskDescriz { get; set; }
        public bool IsTaskDescrizVisible { get { return !String.IsNullOrEmpty(TaskDescriz); } }
        public string OreProg { get; set; }
        public string OreProgDescription { get; set; }
        public System.Drawing.Color BackgroundColor { get { return System.Drawing.Color.LightGray; } }
        public string IconLblTxt { get { return Glyphicons.FontGlyphicons.GIactivity; } }
        public string TaskValuesDescription { get; set; }
        public bool IsTaskValuesVisible { get { return !string.IsNullOrWhiteSpace(TaskValuesDescription); } }

        /// <summary>
        /// Each value adds ', name: text', preferring TipoAttInfoSourceDescriz over Value and
        /// skipping entries where both are blank; two entries A=x and B=y give 'A: x, B: y'.
        /// </summary>
        private void SaveTaskValues(List<TaskValuesDto> taskValues)
        {
            TaskValuesDescription = string.Empty;
            foreach (TaskValuesDto taskValue in taskValues)
            {
                if (!string.IsNullOrWhiteSpace(taskValue.TipoAttInfoSourceDescriz))
                {
                    TaskValuesDescription += ", " + taskValue.TipoAttInfoDescriz + ": " + taskValue.TipoAttInfoSourceDescriz;
                }
                else if (!string.IsNullOrWhiteSpace(taskValue.Value))
                {
                    TaskValuesDescription += ", " + taskValue.TipoAttInfoDescriz + ": " + taskValue.Value;
                }
            }
            // Strips the leading ', '; an empty list or all-blank values leave an empty string and
            // hide the line.
            if (TaskValuesDescription.Length > 2)
            {
                TaskValuesDescription = TaskValuesDescription.Substring(2);
            }
        }
    }
}
