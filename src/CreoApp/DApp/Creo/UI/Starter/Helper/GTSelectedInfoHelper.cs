using System;
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;

namespace CreoApp.DApp.Creo.UI.Starter.Helper
{
   /// <summary>
   /// Maps projects to integer values; the serialization constructor hands the stream state to the
   /// base dictionary.
   /// </summary>
   [Serializable]
   public class GTSelectedInfoHelper : Dictionary<IGTGenericProject,int>
   {
      public GTSelectedInfoHelper()
      {

      }

      /// <summary>
      /// Needed for binary deserialization of a type marked Serializable.
      /// </summary>
      protected GTSelectedInfoHelper(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         : base(info, context)
      {
      }
   }
}
