/*
 * Defines the limits, defaults and CSV tags used when configuring the central unit, together with
 * character conversion and reply-timeout handling for its serial protocol. ConvertCharCentral and
 * ConvertCharGUI map accented Latin letters either to the unit's single-byte codes or to plain
 * ASCII letters. SetReplyCode marks a reply as pending and restarts a shared 10-second timer; if
 * that timer elapses, NoReply is raised through SyncContext. All of this state is static, so every
 * caller shares one pending flag and one timer.
 */
namespace PC_Config
{
   using System;
   using System.IO.Ports;
   using System.Timers;
   using System.Threading;

   public class MD2400SA:Protocol
   {
		public const int BaudRate = 9600;
		public const Byte MAX_ZONES = 2;
		public const Int32 MAX_GROUPS = 64;
		public const Int32 MAX_LCD_PANELS = 2;

		public const Int32 MAX_DET_NAME_LENGTH = 28;
		public const Int32 MAX_DET_LVL_NAME_LENGTH = 20;
		public const Int32 MAX_DET_LVL_SETS = 10;
		public const Int32 MAX_LOG_ENTRIES = 500;
		public const Int32 MAX_GROUP_NAME_LENGTH = 20;
		public const Int32 MAX_INTERNAL_RELAIS = 4;

		public const Int32 MIN_DETECTOR_ADDRESS = 1;
		public const Int32 MIN_SOUNDER_ADDRESS = 1025;
		public const Int32 DEVICE_RANGE_1 = 128;
		public const Int32 DEVICE_RANGE_2 = 128;
		/// <summary>
		/// 128 - 2 gives 126 devices per net, and the siren group range below runs from 126 - 14 =
		/// 112 up to 126.
		/// </summary>
		public const Int32 MAX_DEVICES_PER_NET = DEVICE_RANGE_1 - 2;
		public const Int32 MAX_DEVICE_ADDRESS = 256;

		public const Int32 MIN_SIREN_GROUP = MAX_DEVICES_PER_NET - 14;
		public const Int32 MAX_SIREN_GROUP = MAX_DEVICES_PER_NET;
		
		public const Int32 MAX_PROJECT_NAME_LENGTH = 20;
		public const Int32 MAX_CENTRAL_NAME_LENGTH = 20;
		public const Int32 MAX_LOCATION_LENGTH = 28;
		public const Int32 MAX_ADDRESS_LENGTH = 48;
		public const Int32 MAX_PHONE_LENGTH = 16;
		public const Int32 MAX_FAX_LENGTH = 16;
		public const Int32 MAX_EMAIL_LENGTH = 48;
		public const Int32 MAX_CONTACT_LENGTH = 28;
		public const Int32 MAX_NUMBER_OF_CONTACTS = 5;
		public const Int32 MAX_TECHNICIAN_NAME_LENGTH = 28;
		public const Int32 MAX_PRODUCTION_NUMBER_LENGTH = 16;
		public const Int32 MAX_NOTES_SIZE = 1408;
		public const Int32 MAX_DOSSIER_PACKET_SIZE	= 100;
		public const Int32 MAX_ACCESS_CODE_LENGTH	= 4;
		public const Int32 MAX_ZONE_NAME_LENGTH		= 20;
	    public const Int32 COM_TIMING     			= 5;
		/// <summary>
		/// Static and mutable, so one count is shared by every user of the class.
		/// </summary>
		public static int RepeatCounter = 0;

		public const Int32 MIN_EVAC_REACTION_TIME = 1;
		public const Int32 MAX_EVAC_REACTION_TIME = 9;

		public const Int32 MAX_DETECTION_VALUE	= 128;
		/// <summary>
		/// MAX_RELAIS_NAME_LENGTH and MAX_RELAIS_REMARK_LENGTH both evaluate to 28.
		/// </summary>
		public const Int32 MAX_RELAIS_NAME_LENGTH	= (2*14);
		public const Int32 MAX_RELAIS_REMARK_LENGTH	= (2*14);
		public const Int32 MAX_FUSE_REMARK_LENGTH	= 127;

		/// <summary>
		/// Together with MIN_ASCII_VALUE, this gives the range 32 to 125.
		/// </summary>
		public const Int32 MAX_ASCII_VALUE	= 125;
		public const Int32 MIN_ASCII_VALUE	= 32;

		public const Int32 SCANS_DEFAULT	= 4;
		public const Int32 SCANS_MCP	= 1;

		/// <summary>
		/// The default of 9 equals MAX_EVAC_REACTION_TIME, the top of the 1 to 9 range above.
		/// </summary>
		public const Int32 EVAC_DELAY_TIME_DEFAULT	= 9;

		public const Int32 DEFAULT_DEVICE_TYPE_DET_MAIN = 0x1401;
		public const Int32 DEFAULT_DEVICE_TYPE_DET_SUB  = 0;

		public const Int32 DEFAULT_DEVICE_TYPE_IO_UNIT_MAIN = 0x0821;
		public const Int32 DEFAULT_DEVICE_TYPE_IO_UNIT_SUB  = 0;

		public const Int32 DEFAULT_DEVICE_TYPE_SIREN_MAIN = 0x0600;
		public const Int32 DEFAULT_DEVICE_TYPE_SIREN_SUB  = 1;

		public const Int32 INVALID_BYTE_INDEX = 255;

		public const Int32 MAX_DRIVER_GROUPS = 100;
		public const Int32 MAX_DRIVER_LINES = 96;
		public const char CSV_SEPARATOR = ';';

		public const String CSV_ID = "Id";
		public const String CSV_CENTRAL = "C";
		public const String CSV_PROJECT = "P";
		public const String CSV_DET_PROFILE = "DP";
		public const String CSV_RELAIS = "R";
		public const String CSV_DETECTOR = "D";
		public const String CSV_IO_UNIT = "IO";
		public const String CSV_SIREN = "S";
		public const String CSV_GROUP = "G";
		public const String CSV_ZONE = "Z";
	
		/// <summary>
		/// Set to true by SetReplyCode and read there to detect a reply that is still outstanding.
		/// </summary>
		public static bool ReplyPending;

		// Timeout timer
		public const int timeOutInterval = 10000;
		/// <summary>
		/// A single timer shared by all requests, created in the static constructor with a 10 000
		/// ms interval.
		/// </summary>
		private static System.Timers.Timer TimeOut;
		/// <summary>
		/// Raised both when a new request replaces a pending one and when the timeout elapses, each
		/// time with status NO_REPLY and a null payload.
		/// </summary>
		public static event PacketDelegate NoReply;

		//Synchronization context
		public static SynchronizationContext SyncContext;


		/// <summary>
		/// Maps a character to the central unit's encoding. Accented vowels become codes 0x01 to
		/// 0x16, with upper and lower case sharing one code; for example, 'é' and 'É' both give
		/// 0x05. 'ÿ' and 'µ' become 'y' and 'u', and 'ß' and 'ç' get their own codes. Every other
		/// character, including plain ASCII and 'Ç', returns '\0', so a zero result means no
		/// mapping.
		/// </summary>
		public static Char ConvertCharCentral( Char charIn)
		{
			Char charOut;

			switch (charIn)
			{
				case 'ÿ':
				{
					charOut = 'y';
					break;
				}
				case 'µ':
				{
					charOut = 'u';
					break;
				}
				case 'à':
				{
					charOut = Convert.ToChar(0x02);
					break;
				}
				case 'À':
				{
					charOut = Convert.ToChar(0x02);
					break;
				}
				case 'á':
				{
					charOut = Convert.ToChar(0x01);
					break;
				}
				case 'Á':
				{
					charOut = Convert.ToChar(0x01);
					break;
				}
				case 'ä':
				{
					charOut = Convert.ToChar(0x03);
					break;
				}
				case 'Ä':
				{
					charOut = Convert.ToChar(0x03);
					break;
				}
				case 'â':
				{
					charOut = Convert.ToChar(0x04);
					break;
				}
				case 'Â':
				{
					charOut = Convert.ToChar(0x04);
					break;
				}
				case 'é':
				{
					charOut = Convert.ToChar(0x05);
					break;
				}
				case 'É':
				{
					charOut = Convert.ToChar(0x05);
					break;
				}
				case 'è':
				{
					charOut = Convert.ToChar(0x06);
					break;
				}
				case 'È':
				{
					charOut = Convert.ToChar(0x06);
					break;
				}
				case 'ê':
				{
					charOut = Convert.ToChar(0x08);
					break;
				}
				case 'Ê':
				{
					charOut = Convert.ToChar(0x08);
					break;
				}
				case 'ë':
				{
					charOut = Convert.ToChar(0x07);
					break;
				}
				case 'Ë':
				{
					charOut = Convert.ToChar(0x07);
					break;
				}
				case 'í':
				{
					charOut = Convert.ToChar(0x09);
					break;
				}
				case 'Í':
				{
					charOut = Convert.ToChar(0x09);
					break;
				}
				case 'ì':
				{
					charOut = Convert.ToChar(0x0A);
					break;
				}
				case 'Ì':
				{
					charOut = Convert.ToChar(0x0A);
					break;
				}
				case 'î':
				{
					charOut = Convert.ToChar(0x0C);
					break;
				}
				case 'Î':
				{
					charOut = Convert.ToChar(0x0C);
					break;
				}
				case 'ï':
				{
					charOut = Convert.ToChar(0x0B);
					break;
				}
				case 'Ï':
				{
					charOut = Convert.ToChar(0x0B);
					break;
				}
				case 'ó':
				{
					charOut = Convert.ToChar(0x0D);
					break;
				}
				case 'Ó':
				{
					charOut = Convert.ToChar(0x0D);
					break;
				}
				case 'ò':
				{
					charOut = Convert.ToChar(0x0E);
					break;
				}
				case 'Ò':
				{
					charOut = Convert.ToChar(0x0E);
					break;
				}
				case 'ô':
				{
					charOut = Convert.ToChar(0x10);
					break;
				}
				case 'Ô':
				{
					charOut = Convert.ToChar(0x10);
					break;
				}
				case 'ö':
				{
					charOut = Convert.ToChar(0x0F);
					break;
				}
				case 'Ö':
				{
					charOut = Convert.ToChar(0x0F);
					break;
				}
				case 'ù':
				{
					charOut = Convert.ToChar(0x12);
					break;
				}
				case 'Ù':
				{
					charOut = Convert.ToChar(0x12);
					break;
				}
				case 'ú':
				{
					charOut = Convert.ToChar(0x11);
					break;
				}
				case 'Ú':
				{
					charOut = Convert.ToChar(0x11);
					break;
				}
				case 'û':
				{
					charOut = Convert.ToChar(0x14);
					break;
				}
				case 'Û':
				{
					charOut = Convert.ToChar(0x14);
					break;
				}
				case 'ü':
				{
					charOut = Convert.ToChar(0x13);
					break;
				}
				case 'Ü':
				{
					charOut = Convert.ToChar(0x13);
					break;
				}
				case 'ß':
				{
					charOut = Convert.ToChar(0x16);
					break;
				}
				case 'ç':
				{
					charOut = Convert.ToChar(0x15);
					break;
				}
				
				default:
				{
					charOut = Convert.ToChar(0x00);
					break;
				}
			}
			return charOut;
		}



		/// <summary>
		/// Strips the accent and keeps the case, so 'Ö' gives 'O' and 'è' gives 'e'. 'ß', 'ç', 'ÿ'
		/// and 'µ' become the lowercase letters 's', 'c', 'y' and 'u'. As in ConvertCharCentral,
		/// any unlisted character returns '\0'.
		/// </summary>
		public static Char ConvertCharGUI( Char charIn)
		{
			Char charOut;

			switch (charIn)
			{
				case 'ÿ':
				{
					charOut = 'y';
					break;
				}
				case 'µ':
				{
					charOut = 'u';
					break;
				}
				case 'à':
				{
					charOut = 'a';
					break;
				}
				case 'À':
				{
					charOut = 'A';
					break;
				}
				case 'á':
				{
					charOut = 'a';
					break;
				}
				case 'Á':
				{
					charOut = 'A';
					break;
				}
				case 'ä':
				{
					charOut = 'a';
					break;
				}
				case 'Ä':
				{
					charOut = 'A';
					break;
				}
				case 'â':
				{
					charOut = 'a';
					break;
				}
				case 'Â':
				{
					charOut = 'A';
					break;
				}
				case 'é':
				{
					charOut = 'e';
					break;
				}
				case 'É':
				{
					charOut = 'E';
					break;
				}
				case 'è':
				{
					charOut = 'e';
					break;
				}
				case 'È':
				{
					charOut = 'E';
					break;
				}
				case 'ê':
				{
					charOut = 'e';
					break;
				}
				case 'Ê':
				{
					charOut = 'E';
					break;
				}
				case 'ë':
				{
					charOut = 'e';
					break;
				}
				case 'Ë':
				{
					charOut = 'E';
					break;
				}
				case 'í':
				{
					charOut = 'i';
					break;
				}
				case 'Í':
				{
					charOut = 'I';
					break;
				}
				case 'ì':
				{
					charOut = 'i';
					break;
				}
				case 'Ì':
				{
					charOut = 'I';
					break;
				}
				case 'î':
				{
					charOut = 'i';
					break;
				}
				case 'Î':
				{
					charOut = 'I';
					break;
				}
				case 'ï':
				{
					charOut = 'i';
					break;
				}
				case 'Ï':
				{
					charOut = 'I';
					break;
				}
				case 'ó':
				{
					charOut = 'o';
					break;
				}
				case 'Ó':
				{
					charOut = 'O';
					break;
				}
				case 'ò':
				{
					charOut = 'o';
					break;
				}
				case 'Ò':
				{
					charOut = 'O';
					break;
				}
				case 'ô':
				{
					charOut = 'o';
					break;
				}
				case 'Ô':
				{
					charOut = 'O';
					break;
				}
				case 'ö':
				{
					charOut = 'o';
					break;
				}
				case 'Ö':
				{
					charOut = 'O';
					break;
				}
				case 'ù':
				{
					charOut = 'u';
					break;
				}
				case 'Ù':
				{
					charOut = 'U';
					break;
				}
				case 'ú':
				{
					charOut = 'u';
					break;
				}
				case 'Ú':
				{
					charOut = 'U';
					break;
				}
				case 'û':
				{
					charOut = 'u';
					break;
				}
				case 'Û':
				{
					charOut = 'U';
					break;
				}
				case 'ü':
				{
					charOut = 'u';
					break;
				}
				case 'Ü':
				{
					charOut = 'U';
					break;
				}
				case 'ß':
				{
					charOut = 's';
					break;
				}
				case 'ç':
				{
					charOut = 'c';
					break;
				}
				
				default:
				{
					charOut = Convert.ToChar(0x00);
					break;
				}
			}
			return charOut;
		}


		// Get separate Buffer
		public static byte[] GetBuffer()
		{
			return MD2400SA.Buffer;
		}


		/// <summary>
		/// If a reply is still pending, NoReply is raised at once for the earlier request before
		/// the new one is marked pending. Stop followed by Start resets the countdown, so the 10
		/// 000 ms are measured from the latest call.
		/// </summary>
		private static void SetReplyCode(byte sendcode)
		{
			// Cancel the previous one
			if (MD2400SA.ReplyPending)
			{
				if (MD2400SA.NoReply != null)
				{
					MD2400SA.NoReply(new COMEventArgs(PacketEventStatus.NO_REPLY, null));
				}
			}
			MD2400SA.ReplyPending = true;

			// Start timer
			TimeOut.Stop();
			TimeOut.Start();
		}

		//Create the timeout timer
		static MD2400SA()
		{
			// System.Timers.Timer repeats by default, which is why the elapsed handler stops it
			// first. It is not started here; only SetReplyCode starts it.
			TimeOut = new System.Timers.Timer(timeOutInterval);
			TimeOut.Elapsed += new ElapsedEventHandler(TimeOut_Elapsed);
		}

		//This function will be triggered when the timer goes to zero, and will generate the UI event going to
		//the protocol connector, which is listening
		private static void TimeOut_Elapsed(object sender, ElapsedEventArgs e)
		{
			TimeOut.Stop();
			// Elapsed runs on a thread-pool thread. Send runs the NoReply call synchronously on
			// the context held in SyncContext and blocks this thread until it returns, so
			// SyncContext must be assigned before the first timeout.
			SyncContext.Send(tmp => NoReply(new COMEventArgs(PacketEventStatus.NO_REPLY, null)), null);
		}
	}
}
