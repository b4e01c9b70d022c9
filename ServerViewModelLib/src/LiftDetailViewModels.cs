/*
 * Defines a request carrying a Lift message and a serializable container for lift map images.
 */
using model = serverModelLib.Model;
using serverModelLib.Model;
using System;
using System.Collections.Generic;

namespace ServerViewModelLib
{
    public class LiftDetailRequest
    {
        public Lift Message { get; set; }
    }

    [Serializable]
    public class LiftMapImageStorage
    {
        public LiftMapImageStorage()
        {
            // The list starts empty, so callers can add images without first assigning a list.
            LiftImages = new List<LiftMapImage>();
        }
        public List<LiftMapImage> LiftImages { get; set; }
    }

}
