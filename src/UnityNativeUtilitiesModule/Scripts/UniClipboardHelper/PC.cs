/*
 * Reads and writes the system clipboard through Unity's GUIUtility.systemCopyBuffer, and can also
 * look up a non-public static property of that name by reflection.
 */
using System.Reflection;
using UnityEngine;
using System;

namespace UniClipboardHelper
{
    public class PC
    {
        /// <summary>
        /// Caches the reflected property on the first successful lookup; if the property is not
        /// found, it throws instead of returning null.
        /// </summary>
        static PropertyInfo GetSystemCopyBufferProperty()
        {
            if (m_systemCopyBufferProperty == null)
            {
                var T = typeof(GUIUtility);
                m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
                if (m_systemCopyBufferProperty == null)
                    throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
            return m_systemCopyBufferProperty;
        }

        public static string clipBoard
        {
            // The property goes straight to the public GUIUtility member and does not use the
            // reflected lookup.
            get { return GUIUtility.systemCopyBuffer; }
            set { GUIUtility.systemCopyBuffer = value; }
        }
        
        private static PropertyInfo m_systemCopyBufferProperty = null;
    }
}
