/*
 * Typed accessors for localization terms. Each property builds a term key from its group and name,
 * such as "BUTTONS/OK", and looks it up through the Get overloads. All of these funnel into
 * LocalizationManager.GetTermTranslation, passing false and 0 for the RTL arguments when they are
 * not given.
 */
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// The shortest form passes false and 0 for the two RTL arguments.
		/// </summary>
		public static string Get(string Term)
		{
			return Get(Term, false, 0);
		}
		public static string Get(string Term, bool FixForRTL)
		{
			return Get(Term, FixForRTL, 0);
		}
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			// Nothing is cached here, so each property read performs a fresh lookup.
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
		}
		/// <summary>
		/// A top-level term whose key has no group prefix.
		/// </summary>
		public static string FINAL_SJ_MSG
		{
			get
			{
				return Get("FINAL_SJ_MSG");
			}
		}
		/// <summary>
		/// Nested classes mirror the term groups; each key is the group name, a slash, then the
		/// term name, so BUTTONS.CANCEL reads "BUTTONS/CANCEL".
		/// </summary>
		public static class BUTTONS
		{
			public static string CANCEL
			{
				get
				{
					return Get("BUTTONS/CANCEL");
				}
			}

			public static string CHAT
			{
				get
				{
					return Get("BUTTONS/CHAT");
				}
			}

			public static string DECRYPT
			{
				get
				{
					return Get("BUTTONS/DECRYPT");
				}
			}

			public static string EXIT
			{
				get
				{
					return Get("BUTTONS/EXIT");
				}
			}

			public static string LANGUAGE
			{
				get
				{
					return Get("BUTTONS/LANGUAGE");
				}
			}

			public static string LOGIN
			{
				get
				{
					return Get("BUTTONS/LOGIN");
				}
			}

			public static string LOGOUT
			{
				get
				{
					return Get("BUTTONS/LOGOUT");
				}
			}

			public static string MUSIC
			{
				get
				{
					return Get("BUTTONS/MUSIC");
				}
			}

			public static string OK
			{
				get
				{
					return Get("BUTTONS/OK");
				}
			}

			public static string OPEN
			{
				get
				{
					return Get("BUTTONS/OPEN");
				}
			}

			public static string RELOAD
			{
				get
				{
					return Get("BUTTONS/RELOAD");
				}
			}

			public static string SEND
			{
				get
				{
					return Get("BUTTONS/SEND");
				}
			}

			public static string SOUNDS
			{
				get
				{
					return Get("BUTTONS/SOUNDS");
				}
			}

			public static string UNLOCK
			{
				get
				{
					return Get("BUTTONS/UNLOCK");
				}
			}

			public static string VFX
			{
				get
				{
					return Get("BUTTONS/VFX");
				}
			}

		}

		/// <summary>
		/// Character names, looked up the same way as the button labels.
		/// </summary>
		public static class CHARACTERS
		{
			public static string BOB
			{
				get
				{
					return Get("CHARACTERS/BOB");
				}
			}

			public static string ELISA
			{
				get
				{
					return Get("CHARACTERS/ELISA");
				}
			}

			public static string KEVIN
			{
				get
				{
					return Get("CHARACTERS/KEVIN");
				}
			}

			public static string MARIIA
			{
				get
				{
					return Get("CHARACTERS/MARIIA");
				}
			}

			public static string THOMAS
			{
				get
				{
					return Get("CHARACTERS/THOMAS");
				}
			}

		}

		/// <summary>
		/// Login form captions; LABELS.LOGIN uses a different key from BUTTONS.LOGIN, so the two
		/// can translate differently.
		/// </summary>
		public static class LABELS
		{
			public static string LOGIN
			{
				get
				{
					return Get("LABELS/LOGIN");
				}
			}

			public static string PASSWORD
			{
				get
				{
					return Get("LABELS/PASSWORD");
				}
			}

		}
	}
}
