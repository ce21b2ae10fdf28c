/*
 * Maps device GUID strings to the names of the constants that hold them, and turns skin ids into
 * resource names. The public constants hold GUIDs as text. GetAliases reads them by reflection at
 * run time to build a Guid-to-name dictionary, so adding a constant here adds an alias with no
 * other change. ResolveSkinId checks a skin id against a list of supported ids and falls back to a
 * default. ResolveResourcePath, through SkinIdToResourceName, turns an id into a
 * namespace-qualified resource name. The methods share no state and can be called in any order.
 */
namespace Zalvazo.Alias
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// Class holding the various device alias's.
	/// </summary>
	public class Aliases
	{
		// Keyboards
		public const string Strike5								 = "92dd6d76-858b-4408-a8ae-89376599e0b7";
		public const string Strike7                              = "da3647e1-282e-443e-9c36-bdcf4f2d2424";
		public const string Strike7_GalraZo						 = "ed4547f0-f3ac-468c-8e4a-49c4b100c167";
		public const string V7_Keyboard_Cyborg                   = "18d74164-8b1d-4ddd-b9ce-28239d1c8dc9";
		public const string V7_Keyboard_GalraZo                  = "67d281e3-6a23-4aa5-8551-cc66e26db6ef";
		public const string V5_Keyboard_GalraZo                  = "49bea0ea-70c3-4dd7-972d-fe515858164b";
		public const string V5_Keyboard_Cyborg                   = "bbfd3ded-f37c-4f35-b782-e532044f3129";
		public const string V1_Keyboard_Cyborg                   = "a3acac5d-573c-412e-b7fe-42b1ee5437c2";
		public const string STRIKE3                              = "71346143-282a-40e2-aef1-5127c56a9387";
		/// <summary>
		/// Constants mix upper- and lower-case hex. GUID parsing in GetAliases ignores case, so
		/// both forms give the same dictionary key.
		/// </summary>
		public const string STRIKE_TE							 = "0CAF18B3-9E3A-4893-B3B4-5C81775C6403";

		// Mice
		public const string RAT3                                 = "447d7623-0a5b-48ba-8bb1-f608ce4d4ca4";
		public const string RAT3_3500                            = "7ef980a4-0727-47f8-857c-8d67979da1e2";
		public const string RAT3_3500_GalraZo                    = "a8020a45-78a7-4a6f-9a6b-ab51793091dd";
		public const string RAT9		                         = "ad4560db-1749-405c-a571-b09790fd7fc4";
		public const string RAT9_6400                            = "81ccb64c-cf54-431c-886d-d101762fdc62";
		public const string RAT9_6400_GalraZo                    = "0839b3fa-e3ae-40b3-ba24-2df2e2c9c9f5";
		public const string RAT5		                         = "9089e681-30ab-4a7f-901b-20e9634ce580";
		public const string RAT5_5600                            = "7748f4b5-3f39-48b0-aaa0-cd862ac8a98f";
		public const string RAT5_5600_GalraZo                    = "02a0db55-b1eb-4b83-b5bd-3050fa2eca54";
		public const string StealthMouse                         = "cdafc361-948a-4973-989a-29affdef280f";
		public const string RAT7		                         = "fa5bd368-039f-4360-882d-6aae5d56557e";
		public const string RAT7_6400                            = "ecf12411-4c28-47ce-9cc1-e3c29d0ed825";
		public const string RAT7_6400_GalraZo                    = "eb42c7f6-6dbf-4697-a334-ddd114ef50f5";
		public const string RAT7Contagion                        = "2f5bfa24-2ef9-4cb1-becb-3fbdc054962b";
		public const string RAT7Albino                           = "ebd1eff2-e21c-4e06-b8ae-b1b96e38bbcb";
		public const string RAT7Infection                        = "59bea7db-4d7d-45a2-a64e-304307061e05";
		public const string MMO7		                         = "2f3358ae-43c4-4a02-9f10-c812f41d72e9";
		public const string MMO7White                            = "2490c186-24f0-4415-8386-3ce127668223";
		public const string MMO7_GalraZo                         = "49ecc75b-2a50-4fd8-8e85-e724f454c3b1";
		public const string RATm                                 = "ecb41b6a-b28c-4e82-b10f-8d99a8b85a25";
		/// <summary>
		/// GetAliases returns each field's name as the alias text, so renaming a constant changes
		/// the string callers receive for that GUID.
		/// </summary>
		public const string MOUS9  = "b60f3a95-ef44-4224-9d97-3440ad83c852";
		public const string RAT_TE = "763f9954-c6d5-459f-8161-26c46bd9d267";
		public const string MMO_TE = "9a17ccc8-b14b-4509-adc2-260f0ecce89c";
		public const string Office_RATm = "87526e81-670c-45a9-9b8f-c07fc9908a10";
		public const string Office_RAT = "e47bd1ac-8219-421f-b603-e7f41c71b45a";

		public const string RAT_TE_Avago = "F4080B26-0D9E-4831-BC2C-F1B8095E1FA1";
		public const string RAT_Pro_X    = "C44A6206-2939-4f84-AA53-71576D7ECB98";
		public const string RAT_Pro_S    = "844EA894-E520-4c5b-B2CE-2C871FD461C4";
		public const string RAT1_3500	 = "B27681AD-7F88-4062-9EAB-8423B191E720";
		public const string RAT1_1600	 = "44E67458-03EF-4CEA-82BE-EF6988DA0686";

		public const string RAT4		 = "D68EB3A0-4283-4B94-BF76-6A265F8C7B77";

		// Joysticks
		public const string Aviator                              = "1f1967c3-2852-4312-9ee7-2b2144b14457";
		public const string FLY5_GalraZo                         = "80205d18-dae9-432b-b8b8-4271294cefe2";
		public const string FLY5                                 = "48fa7494-a60b-4238-b32f-043129ba03c5";
		public const string Cyborg_V1_Stick_GalraZo              = "4df4f6f5-d2ea-4ce6-a686-1c65e67fdf96";
		public const string Cyborg_V1_Stick                      = "b2a6c52e-4e2b-41b7-b7a8-1af348a21993";

		// Pads
		public const string CyborgXBoxRumblePad                  = "14f77a73-1e44-4cd4-86f3-4aabd1db018a";
		public const string P3200                                = "7faf063c-ab2d-445c-90dd-e9a1588ace7f";
		public const string CyborgV5Pad                          = "2e2bd570-b641-4be2-b24d-0292a6ecb68e";
		public const string StealthPad                           = "8efdcdf6-8466-440e-a349-9682d900bad6";
		public const string Cyborg_V3_Pad                        = "0f98c1cc-9561-4968-96d3-93188ed5a0c9";
		public const string Cyborg_V1_Pad                        = "58cf827b-13d4-42aa-aab9-9130d438aeca";
		public const string PS2700                               = "a14f7a98-e8c4-42e9-9a94-8a21eff2aaf1";

		// Controllers UUIDs
		public const string CTRLR_Micro_BT_32262                 = "D458D8C9-4B34-4e58-89AC-3CDE25405C47";// Micro Bluetooth classic
		/// <summary>
		/// The trailing comments are the only descriptions kept for these ids; GetAliases exposes
		/// just the field name.
		/// </summary>
		public const string CTRLR_Micro_BLE_32268                = "E01E6DA4-FC93-4a69-AFC7-35DD00C3018D";// Micro Bluetooth LE		
		public const string CTRLR_Micro_Samsung_32273            = "0C458D8F-5D41-49A0-B763-37F835AFDBF6";// Micro Bluetooth LE for Samsung	

		public const string CTRLR_BLE_32263                      = "5a55f078-0c13-4f80-a54f-60390ee14166";// Full size Bluetooth LE
		public const string CTRLR_BT_32266                       = "EB8743AA-8674-4d4d-AD98-23E575238A57";// Full size Bluetooth classic


		// Special edition joysticks
		public const string LYNX9  = "0D766205-1755-41E3-9922-208FC0B442F1";
		public const string LYNX3   = "B738927D-2A43-47E1-A44C-3715A59DE8A5";

		// Pro Flight hardware
		public const string ProFlightRudderPedals                = "7df6f720-ce98-436d-a73d-b2777d9b3a82";
		public const string ProFlightCombatRudderPedals          = "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d";
		public const string ProFlightCessnaRudderPedals          = "7d2b9a04-6165-4347-81f4-14c122c1560b";
		public const string ProFlightThrottlePitchMixture        = "1c7f1ec4-4d7a-48aa-945a-8595191ca60a";
		public const string ProFlightCessnaYoke                  = "8bcb5851-4de6-4631-9eaa-c5e9c4b12fed";
		public const string ProFlightCessnaTrimWheel             = "5e0173f9-2a49-44ee-840e-9b238819695b";
		public const string ProFlightPacificAviator				 = "c47931ce-e58a-4c54-aadb-ba2f3e5659a5";
		public const string ProFlightX52                         = "C7719F41-F667-4514-BBB4-3F38C9E4D05A";
		public const string ProFlightX52Pro                      = "75BB6CC8-FB40-4be1-BF2B-4B10397A98A8";
		public const string ProFlightX65F                        = "CBE74543-4508-462f-85B3-6E55F23781CA";
		public const string ProFlightThrottleQuadrant            = "C19A7A60-CF1B-4aba-884E-0CE192D4FA73";
		public const string ProFlightYoke                        = "80937975-9440-4a57-B5EE-33E7AA6FB3B7";

		// Trident hardware
		public const string X55RhinoStick                        = "96130127-8156-467c-959a-6129d94f8d48";
		/// <summary>
		/// Every field in this class must stay a string constant, because GetAliases casts each
		/// public field value to string.
		/// </summary>
		public const string X55RhinoThrottle                     = "519801CA-7E40-4576-A5F3-C786CCA1E2C2";
		public const string X56RhinoStick                        = "5572B81B-C76B-40FA-8FB6-A3EE6D1A870C";
		public const string X56RhinoThrottle                     = "1C5DC848-7201-4F31-B32F-AD723903E03E";

		/// <summary>
		/// Create a dictionary of alias names based on the constant string fields in this file
		/// </summary>
		/// <returns>A Dictionary containing the collection of alias's</returns>
		public static Dictionary<Guid, string> GetAliases()
		{
			// Keys are the parsed GUIDs and values are field names. Only fields whose text parses
			// as a GUID end up here.
			Dictionary<Guid, string> resul = new Dictionary<Guid, string>();
			Type self = typeof(Aliases);
			// GetMembers with no flags returns public members only, so a private field would never
			// become an alias.
			MemberInfo[] infos = self.GetMembers();
			// This instance serves only as the target for InvokeMember below. The constants are
			// static, so its state is never read.
			Aliases abc = new Aliases();
			foreach (MemberInfo info in infos)
			{
				// Properties, methods and constructors are also in the member list; only fields
				// are read.
				if (info.MemberType == MemberTypes.Field)
				{
					// GetField reads the constant's value by name. The cast throws
					// InvalidCastException for any public field that is not a string.
					string val = (string)self.InvokeMember(
						info.Name,
						BindingFlags.GetField,
						null,
						abc,
						null);
					// If a value is not a valid GUID, new Guid throws FormatException. If two
					// fields hold the same GUID, Add throws ArgumentException. Either way the
					// empty catch skips that field, so a duplicate keeps only the name added
					// first.
					try
					{
						Guid id = new Guid(val);
						resul.Add(id, info.Name);
					}
					catch
					{
					}
				}
			}

			// An empty dictionary results only if no field parses, never null.
			return resul;
		}
        /// <summary>
        /// For a given skin UUID work it out into an expected template resource name.
        /// </summary>
        /// <param name="skinId"> The UUID of the skin we are after</param>
        /// <returns>A resource filename template.</returns>
        public static string SkinIdToResourceName(string skinId)
        {

            // Hyphens become underscores, letters are lowered, and an underscore is prefixed. For
            // example, "AB-CD" gives "_ab_cd", and a 36-character GUID string gives a 37-character
            // name.
            return "_" + skinId.Replace('-', '_').ToLower();
        }
        /// <summary>
        /// Returns the path of this namespace with the resource template that matchs the skinId.
        /// </summary>
        /// <param name="thisNamespace">The namespace the resource lives in.</param>
        /// <param name="skinId"> A skinId for a given device.</param>
        /// <returns>A full path for the resource.</returns>
        public static string ResolveResourcePath(string thisNamespace, string skinId)
        {
            // Joins the namespace and the converted id with a dot. For example, "My.Ns" with
            // "AB-CD" gives "My.Ns._ab_cd".
            return  thisNamespace + "." + SkinIdToResourceName(skinId);
        }
        /// <summary>
        /// This method will return the correct skinId after checking to see if the device is supported.
        /// If its not a supported device, we will use the default given
        /// </summary>
        /// <param name="skinId"> The UUID of a given device</param>
        /// <param name="defaultSkinId"> The Default skin for a specific device</param>
        /// <param name="supportedDevices"> The collection of device UUIDS that are supported</param>
        /// <returns></returns>
        public static string ResolveSkinId(string skinId, string defaultSkinId, string[] supportedDevices)
        {
            // The default is returned whenever no supported entry matches skinId.
            string skinToUse = defaultSkinId;

            if ((skinId != string.Empty) || (skinId != null))
            {
                // Entries are checked in array order. An empty array leaves the default in place.
                foreach (string supportedDevice in supportedDevices)
                {
                    // The comparison is ordinal and ignores case, so "ab-cd" matches "AB-CD". The
                    // returned value keeps skinId's own casing, not the casing of the list entry.
                    if (string.Compare(supportedDevice, skinId, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        skinToUse = skinId;
                        // The first match ends the search; later duplicates in the list do not
                        // change the result.
                        break;
                    }
                }
            }

            // The result is either the caller's skinId or defaultSkinId, never an entry taken from
            // supportedDevices.
            return skinToUse;
        }
    }
}
