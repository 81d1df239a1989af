using System;
using System.Collections;
using com.mt.AbstractDatabase2;

namespace com.mt.Mavigator.ActiveExtensions {
	/// <summary>
	/// Includes static methods that may be used in the Mavigator's Active Extensions module.
	/// </summary>
	public class ActiveExtensionsUsefulMethods {
        //Get the minimum value of a specific attribute, and the object that contains it
        public static double GetMinValue(AdWrapper wrapper, IList IDs, AdAttribute attribute, ref AdObject minObject, ref int counter) {
            // If no object has the attribute, this sentinel is returned and minObject keeps
            // whatever the caller passed in, so check counter for zero first.
            double minValue = double.MaxValue;
			counter = 0;
            AdObject obj;
            double tempMinValue;

			foreach (AdUniqueID ID in IDs) {
                obj = wrapper.GetObject(ID);
				foreach (AdAttributeValue attVal in obj.Values)
					if (attVal.MetaAttributeID == attribute.UniqueID){
						counter++;
						// Parsing follows the current culture, and a non-numeric value throws
						// FormatException.
						tempMinValue = Convert.ToDouble(attVal.Value);
						// The strict comparison keeps the earliest object on ties.
						if (tempMinValue < minValue){
							minValue = tempMinValue;
							minObject = obj;
						}
						// Only the first matching value of each object counts, so counter grows by
						// at most one per ID.
						break;
					}
            }

            return minValue;
        }

        //Get the maximum value of a specific attribute, and the object that contains it
        public static double GetMaxValue(AdWrapper wrapper, IList IDs, AdAttribute attribute, ref AdObject maxObject, ref int counter) {
            // With no match the result stays double.MinValue and maxObject is left unchanged.
            double maxValue = double.MinValue;
			counter = 0;
            AdObject obj;
            double tempMaxValue;

			foreach (AdUniqueID ID in IDs) {
                obj = wrapper.GetObject(ID);
				foreach (AdAttributeValue attVal in obj.Values)
					if (attVal.MetaAttributeID == attribute.UniqueID){
						counter++;
						tempMaxValue = Convert.ToDouble(attVal.Value);
						if (tempMaxValue > maxValue){
							maxValue = tempMaxValue;
							maxObject = obj;
						}
						break;
					}
            }

            return maxValue;
        }

        //Find the value of a specific attribute of an object, represented by an objectID. Return null if the attribute was not found
        public static string GetAttributeValue(AdWrapper wrapper, AdUniqueID objectID, AdAttribute attribute) {
            AdObject obj = wrapper.GetObject(objectID);

			foreach (AdAttributeValue attVal in obj.Values)
				if (attVal.MetaAttributeID == attribute.UniqueID) return attVal.Value;

            return null;
        }

        //Find the value of a specific attribute of an object, represented by an object. Return null if the attribute was not found
        public static string GetAttributeValue(AdWrapper wrapper, AdObject obj, AdAttribute attribute) {
			foreach (AdAttributeValue attVal in obj.Values)
				if (attVal.MetaAttributeID == attribute.UniqueID) return attVal.Value;

            return null;
        }


        //Checks whether the *direct* meta-class contains this specific atribute.
        //It does not check superclass-members
		public static bool IsClassContainsAttribute(AdClass theClass, AdAttribute atr) {
            foreach (AdAttribute a in theClass.Attributes) {
                if (a == atr)
                    return true;
            }
            return false;
        }
    }
}
