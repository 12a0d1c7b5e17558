/*
 * Identifies one document by employee, year, month, type and a sequence number, with optional
 * publish and read times.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class CedoDto
    {
        public Int64 IDDipWeb { get; set; }
        public Int32 Anno { get; set; }
        public Int32 Mese { get; set; }
        public Int16 Type { get; set; }
        public Int16 ProgCed { get; set; }
        public DateTime? DtPub { get; set; }
        public DateTime? DtRead { get; set; }
    }
}
