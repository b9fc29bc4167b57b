/*
 * Holds one process-wide typeface cache, keyed by font asset file name, which RxLabelRenderer
 * fills and reads.
 */
using Android.Graphics;
using Android.Widget;
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;

namespace BelmeTix.Droid
{
    public class RxCustomRenderers
    {
        public RxCustomRenderers()
        {
        }

        public static Dictionary<string, Typeface> Typefaces = new Dictionary<string, Typeface>();

    }
}
