/*
 * Lazily creates one shared ResourceManager over the "GadgeteerHMC6343.Resources" set embedded in
 * this assembly. Font resources are then fetched from it by enum id.
 */
namespace GadgeteerHMC6343
{
    using System;
    using Microsoft.SPOT;
    using Microsoft.SPOT.Presentation;
    using Microsoft.SPOT.Presentation.Controls;
    using Microsoft.SPOT.Presentation.Media;
    using Microsoft.SPOT.Touch;

    using Gadgeteer.Networking;
    using GT = Gadgeteer;
    using GTM = Gadgeteer.Modules;
    using Gadgeteer.Modules.GHIElectronics;

    class Resources
    {
        [System.Serializable]
        internal enum FontResources : short
        {
            /// <summary>
            /// The enum values are the resource ids passed through to the lookup in GetFont.
            /// </summary>
            small = 13070,
            NinaB = 18060,
        }

        static System.Resources.ResourceManager manager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first access, and later calls reuse the same
                // instance.
                if (manager == null)
                {
                    manager = new System.Resources.ResourceManager("GadgeteerHMC6343.Resources", typeof(Resources).Assembly);
                }

                return manager;
            }
        }

        internal static Microsoft.SPOT.Font GetFont(FontResources id)
        {
            // The cast requires that the resource stored under id is a Font.
            return (Microsoft.SPOT.Font)Microsoft.SPOT.ResourceUtility.GetObject(ResourceManager, id);
        }
    }
}
