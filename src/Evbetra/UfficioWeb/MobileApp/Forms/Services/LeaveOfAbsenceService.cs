/*
 * Handles leave-of-absence requests: it lists a company's active leave types, adds leaves and
 * their attachments, and reads leaves, attachment lists and attachment content, all by delegating
 * to matching UffWebProxy methods. Two local helpers format a validity period for display and map
 * a numeric state to a color.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class LeaveOfAbsenceService : ServiceBase
    {
        public async Task<IEnumerable<LeaveOfAbsenceTypeDto>> GetActiveLeaveOfAbsenceTypesByAziAsync(long idAziWeb)
        {
            return await UffWebProxy.GetActiveLeaveOfAbsenceTypesByAziAsync(idAziWeb);
        }

        /// <summary>
        /// The caller supplies the new leave's Guid, so AddLeaveOfAbsenceAttachmentAsync can then
        /// be called with that same id as leaveOfAbsenceId without reading anything back.
        /// </summary>
        public async Task AddLeaveOfAbsenceByDipAsync(
            Guid id,
            long idDipWeb,
            Guid leaveOfAbsenceTypeId,
            DateTime validityBegin,
            DateTime validityEnd,
            string? assistedFiscalCode,
            decimal? partnerUsedDays,
            DateTime? eventDate,
            DateTime? actualRequestDate,
            string? notes)
        {
            await UffWebProxy.AddLeaveOfAbsenceByDipAsync(
                id, 
                idDipWeb, 
                leaveOfAbsenceTypeId, 
                validityBegin, 
                validityEnd, 
                assistedFiscalCode, 
                partnerUsedDays, 
                eventDate, 
                actualRequestDate, 
                notes);
        }

        public async Task AddLeaveOfAbsenceAttachmentAsync(
            Guid id, 
            Guid leaveOfAbsenceId, 
            string fileName, 
            byte[] fileContent)
        {
            await UffWebProxy.AddLeaveOfAbsenceAttachmentAsync(id, leaveOfAbsenceId, fileName, fileContent);
        }

        public async Task<IEnumerable<LeaveOfAbsenceDto>> GetLeaveOfAbsenceByDipAsync(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            return await UffWebProxy.GetLeaveOfAbsenceByDipAsync(idDipWeb, dateFrom, dateTo);
        }

        public async Task<LeaveOfAbsenceDto> GetLeaveOfAbsenceByIdAsync(Guid leaveOfAbsenceId)
        {
            return await UffWebProxy.GetLeaveOfAbsenceByIdAsync(leaveOfAbsenceId);
        }

        public async Task<IEnumerable<LeaveOfAbsenceAttachmentDto>> GetLeaveOfAbsenceAttachmentsAsync(Guid leaveOfAbsenceId)
        {
            return await UffWebProxy.GetLeaveOfAbsenceAttachmentsAsync(leaveOfAbsenceId);
        }

        public async Task<LeaveOfAbsenceAttachmentDto> GetLeaveOfAbsenceAttachmentContentByIdAsync(Guid leaveOfAbsenceAttachmentId)
        {
            return await UffWebProxy.GetLeaveOfAbsenceAttachmentContentByIdAsync(leaveOfAbsenceAttachmentId);
        }

        /// <summary>
        /// Equality compares full DateTime values, time of day included, so a begin and end on the
        /// same day at different times still produce a range. The text uses the current culture's
        /// short date pattern: a single date when both are equal, otherwise two dates joined by a
        /// spaced hyphen.
        /// </summary>
        public string GetValidityPeriodDescription(DateTime validityBegin, DateTime validityEnd)
        {
            return validityBegin == validityEnd 
                ? $"{validityBegin.ToShortDateString()}" 
                : $"{validityBegin.ToShortDateString()} - {validityEnd.ToShortDateString()}";
        }

        /// <summary>
        /// Only -1 and 1 get distinct colors, red and green; every other value, including 0, maps
        /// to gray. Color here is System.Drawing.Color, not the Xamarin.Forms type.
        /// </summary>
        public Color GetStateColor(int stateValue)
        {
            switch (stateValue)
            {
                case -1:
                    return Color.Red;
                case 1:
                    return Color.Green;
                default:
                    return Color.Gray;
            }
        }
    }
}
