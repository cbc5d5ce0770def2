/*
 * ArcanhException subtype that takes a message and an optional window title; leaving out the title
 * passes an empty string.
 */
using System;

namespace Quatevia.ArcanhBase.Common
{
    public class ArcanhInfoException : ArcanhException
    {
      

        public ArcanhInfoException(String message) :base(message,""){}


        public ArcanhInfoException(String message, string titreFenetre)
            : base(message, titreFenetre)
        {
            this.TitreFenetre = titreFenetre;
        }

    }
}
