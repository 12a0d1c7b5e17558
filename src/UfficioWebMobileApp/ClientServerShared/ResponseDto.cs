/*
 * Base status for every server reply: an error flag and two texts.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class ResponseDto
    {

        public bool Error { get; set; }
        public String Message { get; set; }

        public String ErrorDescription { get; set; }


    }
}
