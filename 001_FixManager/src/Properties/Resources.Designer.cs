using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FixManager.Properties {
   [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
   [DebuggerNonUserCode]
   internal class Resources
   {
      private static ResourceManager resourceMan;
      private static CultureInfo resourceCulture;

      internal Resources()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static ResourceManager ResourceManager
      {
         get
         {
            ResourceManager resourceManager;
            if (resourceMan == null)
            {
               resourceManager = new ResourceManager("FixManager.Properties.Resources", typeof(Resources).Assembly);
               resourceMan = resourceManager;
            }
            return resourceMan;
         }
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static CultureInfo Culture
      {
         get
         {
            return resourceCulture;
         }
         set
         {
            resourceCulture = value;
         }
      }
   }
}
