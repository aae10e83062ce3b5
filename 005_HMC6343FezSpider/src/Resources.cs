/*
 * Loads fonts embedded in the assembly's "HMC6343FezSpider.Resources" set by enum id, through one
 * shared ResourceManager that the first access creates.
 */
using System;
using Microsoft.SPOT;


namespace HMC6343FezSpider
{
    class Resources
    {
        static System.Resources.ResourceManager m_resourceManager;


        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first use and reused by every later call.
                if (m_resourceManager == null)
                {
                    m_resourceManager = new System.Resources.ResourceManager("HMC6343FezSpider.Resources", typeof(Resources).Assembly);
                }
                return m_resourceManager;
            }
        }

        internal static Microsoft.SPOT.Font GetFont(Resources.FontResources id)
        { return ((Microsoft.SPOT.Font)(Microsoft.SPOT.ResourceUtility.GetObject(Resources.ResourceManager, id))); }

        [Serializable]
        internal enum FontResources : short
        {
            small = 13070,
            NinaB = 18060,
        }
    }
}
