/*
 * Entry point Vegas uses to load the slideshow command. InitializeModule stores the Vegas instance
 * and its culture, then GetCustomCommands returns one SlideshowMediator built on that instance, so
 * the calls must come in that order. The static LRZ and GetResourceImage look up localized strings
 * and images in the assembly's embedded resources using the shared culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// This class allows this script to be found and initialized at
    /// Vegas startup time.
    /// </summary>
    public class SlideshowModule : ICustomCommandModule
    {
        internal static ResourceManager TheResourceManager = new ResourceManager("Sony.Vegas.Slideshow.res.Sony.Vegas.Slideshow", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Used until InitializeModule replaces it with the application's culture.
        /// </summary>
        internal static CultureInfo TheCultureInfo = CultureInfo.CurrentUICulture;

        /// <summary>
        /// See Sony.Vegas.ScriptPortal.chm
        /// </summary>
        protected Vegas myVegas;
       
        /// <summary>
        /// Initializes this script object when Vegas starts up.
        /// </summary>
        /// <param name="vegas"></param>
        public void InitializeModule(Vegas vegas)
        {
            this.myVegas = vegas;
            TheCultureInfo = myVegas.AppCultureInfo;
        }

        /// <summary>
        /// Grab all the custom commands.
        /// </summary>
        /// <returns></returns>
        public System.Collections.ICollection GetCustomCommands()
        {
            CustomCommand[] mediators = new CustomCommand[]
            {
                new SlideshowMediator(myVegas)
            };
            return mediators;
        }

        public static string LRZ(string rezName)
        {
            string result;
            try
            {
                // Falls back to the key itself on a lookup exception or a missing entry, so
                // LRZ("Fades") yields "Fades" when no string is defined.
                result = TheResourceManager.GetString(rezName, TheCultureInfo);
            }
            catch (Exception)
            {
                result = rezName;
            }

            if (result == null)
            {
                SlideshowDebug.Print(string.Format("Could not find a string for {0} in TheResourceManager", rezName));
                result = rezName;
            }
            return result;
        }

        internal static System.Drawing.Image GetResourceImage (string rezName)
        {
            System.Drawing.Image image = (System.Drawing.Image)TheResourceManager.GetObject(rezName, TheCultureInfo);
            if (image == null)
            {
                // A missing image returns null and prints a ready-made resx data line naming the
                // key.
                SlideshowDebug.Print(string.Format("<data name=\"{0}\">{1}</data>", rezName, rezName));
            }
            
            return image;
        }
    }
}
