using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// Class providing capabilities of sending email with attachments
	/// through default email application using MAPI
	/// </summary>
	public class MapiMailMessage : MessageSender
	{
		/// <summary>
		/// Every field stays null or empty until set; subject, body, recipients and files are all
		/// optional for the mail client.
		/// </summary>
		private string _subject;
		private string _body;
		private RecipientCollection _recipientCollection;
		private ArrayList _files;
		/// <summary>
		/// Signalled by the worker thread once the message data are prepared, so ShowDialog returns
		/// before the mail window is closed.
		/// </summary>
		private ManualResetEvent _manualResetEvent;
		/// <summary>
		/// Written by the worker thread after MAPISendMail returns and read by LastError on the
		/// caller's thread. Read straight after ShowDialog, it still holds the result of the
		/// previous call.
		/// </summary>
		private volatile MapiMailError m_LastError = MapiMailError.SUCCESS_SUCCESS;

		public MapiMailError LastError { get { return m_LastError; } }

		public MapiMailMessage()
		{
			// initialising file array
			_files = new ArrayList();
			_recipientCollection = new RecipientCollection();
			_manualResetEvent = new ManualResetEvent(false);
		}
		public MapiMailMessage(string subject) : this()
		{
			_subject = subject;
		}

		public MapiMailMessage(string subject, string body) : this()
		{
			_subject = subject;
			_body = body;
		}
		/// <summary>
		/// Subject of the email message
		/// </summary>
		public string Subject
		{
			get
			{
				return _subject;
			}
			/*
			 * NOTE:
			 * In Email clients, subject,recipients, etc, are all optional
			 * so no validation is done here.
			*/
			set
			{
				_subject = value;
			}
		}
		/// <summary>
		/// Body of the email
		/// </summary>
		public string Body
		{
			get
			{
				return _body;
			}
			/*
			 * NOTE:
			 * In Email clients, body are all optional
			 * so no validation is done here.
			*/
			set
			{
				_body = value;
			}
		}
		/// <summary>
		/// Recipients
		/// </summary>
		public RecipientCollection Recipients
		{
			get
			{
				return _recipientCollection;
			}
		}
		/// <summary>
		/// Files array.
		/// </summary>
		public ArrayList Files
		{
			get
			{
				return _files;
			}
		}
		/// <summary>
		/// Shows the email client with the prepopulated data.
		/// The user still has to click on the Send button in 
		/// the main email client to send this email
		/// </summary>
		public void ShowDialog()
		{
			/* Start a new background STA thread for showing the Send Mail Dialog.
			 * This method returns as soon as the message data has been prepared.
			*/
			// Start the sending thread

			Thread t = new Thread(new ThreadStart(_ShowMail));
			// The mail thread does not keep the process alive; if the process ends while the mail
			// window is open, the thread ends with it.
			t.IsBackground = true;
			// MAPI clients that show UI expect a single-threaded apartment. This must be set
			// before Start, or the call throws.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			// Waits only until the worker has filled the message structure and unmanaged memory,
			// not until the user sends or closes the mail.
			_manualResetEvent.WaitOne();
			// Re-arms the event so the next ShowDialog on this instance waits again.
			_manualResetEvent.Reset();
		}

		/// <summary>
		/// Shows the email client with the prepopulated data.
		/// The user still has to click on the Send button in 
		/// the main email client to send this email
		/// </summary>
		private void _ShowMail(object ignore)
		{
			// doing actions needed to assign data to the MapiMessage object
			// i.e reading the recipients,
			// allocating memory for the files to be attached
			// copying each file to unmanaged memory location

			MAPIHelperInterop.MapiMessage message = new MAPIHelperInterop.MapiMessage();

			// The using block frees the recipient array after MAPISendMail returns, also if the
			// call throws.
			using (RecipientCollection.InteropRecipientCollection interopRecipCol = _recipientCollection.GetInteropRepresentation())
			{
				message.Subject = this._subject;
				message.NoteText = this._body;
				// Handle is IntPtr.Zero when there are no recipients, which matches a
				// RecipientCount of 0.
				message.Recipients = interopRecipCol.Handle;
				message.RecipientCount = _recipientCollection.Count;

				// files
				if (_files.Count > 0)
				{
					// When more than 100 files are given, Files stays Zero and FileCount stays 0,
					// so the mail opens without attachments.
					message.Files = _AllocAttachments(out message.FileCount);
				}
				// Signalled after all data are copied but before the blocking MAPISendMail call.
				// The value 8 is the Simple MAPI MAPI_DIALOG flag, which makes the client show the
				// message for editing instead of sending it.
				_manualResetEvent.Set();
				// Creating the message and displaying it in the email client (window) based on the MapiMessage object just created and populated
				m_LastError = MAPIHelperInterop.MAPISendMail(IntPtr.Zero, IntPtr.Zero, message,
						8, 0);
				// Cleaning up allocated resources (removing MapiFileDescriptor through _DeallocFiles - Must Do else memory leak)
				if (_files.Count > 0)
				{
					// Must run only after MAPISendMail returns, because the client reads the
					// descriptors during the call. Any error logging that follows runs on this
					// worker thread, not on the caller's.
					_DeallocFiles(message);
				}

				// Checking for errors in creating and displaying the email window
				if (m_LastError != MapiMailError.SUCCESS_SUCCESS)
					_LogErrorMapi();
			}
		}

		/// <summary>
		/// Removing files from the memory to avoid memory leak
		/// </summary>
		/// <param name="message"></param>
		private void _DeallocFiles(MAPIHelperInterop.MapiMessage message)
		{
			// Zero when no attachments were allocated.
			if (message.Files != IntPtr.Zero)
			{
				Type structureType = typeof(MapiFileDescriptor);

				int fileDescSize = Marshal.SizeOf(structureType);
				// Descriptors lie back to back. If the marshalled size were 24 bytes, the third
				// one would start at base + 48.
				long offset = message.Files.ToInt64();
				for (int index = 0; index < message.FileCount; index++)
				{
					// Frees the unmanaged path and name strings that StructureToPtr allocated;
					// FreeHGlobal alone would not release them.
					Marshal.DestroyStructure((IntPtr)offset, structureType);
					offset += fileDescSize;
				}

				// Frees the array itself, and must come after the loop because the loop still
				// reads from it.
				Marshal.FreeHGlobal(message.Files);
			}
		}

		/// <summary>
		/// Copies each file (fileNames) into MapiFileDescriptor 
		/// (the structure recognized by C++) and copies unti C++ identified memory.
		/// This procedure is called before calling show email window (Here firttly explicitly MapiMessage size declared)
		/// </summary>
		/// <param name="fileCount"></param>
		/// <returns></returns>
		private IntPtr _AllocAttachments(out int fileCount)
		{
			// The out value must be set on every path; 0 tells the caller that nothing was
			// allocated.
			fileCount = 0;

			if (_files == null)
				return IntPtr.Zero;

			// An empty list or one with more than 100 entries gives no attachments at all, not the
			// first 100.
			if ((_files.Count <= 0) || (_files.Count > 100))
				return IntPtr.Zero;

			// allocate memory for size of __total__ number of files specified (MapiFileDescriptor * files)
			Type structureType = typeof(MapiFileDescriptor);
			int fileDescSize = Marshal.SizeOf(structureType);


			// One contiguous block holding Count descriptors, as MAPI expects an array. For
			// example, 3 files at 24 bytes each need 72 bytes.
			IntPtr filesPointer = Marshal.AllocHGlobal(_files.Count * fileDescSize);

			// allocate memory for size of one MapiFileDescriptor structure 
			MapiFileDescriptor FileDesc = new MapiFileDescriptor();


			// A position of -1 tells the client not to place the attachment inside the note text.
			// One managed instance serves every entry, because each StructureToPtr copies its
			// current values.
			FileDesc.position = -1;

			// inserting each file descriptor into unmanaged memory one after the other
			long offset = filesPointer.ToInt64();
			for (int ctr = 0; ctr < _files.Count; ctr++)
			{
				string strFileName = _files[ctr] as string;

				// Name is the attachment name shown to the user and path is where the client reads
				// the file. For example, "C:\Temp\log.txt" gives the name "log.txt".
				FileDesc.name = System.IO.Path.GetFileName(strFileName);
				FileDesc.path = strFileName;

				// This function only copies the MapiFileDescriptor structure locally managed to the global unmanaged memory to be recognized by C++
				Marshal.StructureToPtr(FileDesc, (IntPtr)offset, false);
				offset += fileDescSize;
			}
			// Set only after every entry has been written, so the count never exceeds what is in
			// memory.
			fileCount = _files.Count;

			return filesPointer;
		}

		/// <summary>
		/// Same as ShowMail (Other overloaded version), usable as thread start.
		/// </summary>
		private void _ShowMail()
		{
			// ThreadStart needs a parameterless method.
			_ShowMail(null);
		}
		/// <summary>
		/// Called only on the worker thread after a failed MAPISendMail. A user cancel is also
		/// logged as an error. Codes not listed leave the text empty, and the enum's ToString then
		/// shows the number.
		/// </summary>
		private void _LogErrorMapi()
		{
			string strError = String.Empty;
			// Switch to check for error and translate it
			switch (m_LastError)
			{
				case MapiMailError.MAPI_USER_ABORT:
					strError = "User Aborted.";
					break;
				case MapiMailError.MAPI_E_FAILURE:
					strError = "MAPI Failure.";
					break;
				case MapiMailError.MAPI_E_LOGIN_FAILURE:
					strError = "Login Failure.";
					break;
				case MapiMailError.MAPI_E_DISK_FULL:
					strError = "MAPI Disk full.";
					break;
				case MapiMailError.MAPI_E_INSUFFICIENT_MEMORY:
					strError = "MAPI Insufficient memory.";
					break;
				case MapiMailError.MAPI_E_BLK_TOO_SMALL:
					strError = "MAPI Block too small.";
					break;
				case MapiMailError.MAPI_E_TOO_MANY_SESSIONS:
					strError = "MAPI Too many sessions.";
					break;
				case MapiMailError.MAPI_E_TOO_MANY_FILES:
					strError = "MAPI too many files.";
					break;
				case MapiMailError.MAPI_E_TOO_MANY_RECIPIENTS:
					strError = "MAPI too many recipients.";
					break;
				case MapiMailError.MAPI_E_ATTACHMENT_NOT_FOUND:
					strError = "MAPI Attachment not found.";
					break;
				case MapiMailError.MAPI_E_ATTACHMENT_OPEN_FAILURE:
					strError = "MAPI Attachment open failure.";
					break;
				case MapiMailError.MAPI_E_ATTACHMENT_WRITE_FAILURE:
					strError = "MAPI Attachment Write Failure.";
					break;
				case MapiMailError.MAPI_E_UNKNOWN_RECIPIENT:
					strError = "MAPI Unknown recipient.";
					break;
				case MapiMailError.MAPI_E_BAD_RECIPTYPE:
					strError = "MAPI Bad recipient type.";
					break;
				case MapiMailError.MAPI_E_NO_MESSAGES:
					strError = "MAPI No messages.";
					break;
				case MapiMailError.MAPI_E_INVALID_MESSAGE:
					strError = "MAPI Invalid message.";
					break;
				case MapiMailError.MAPI_E_TEXT_TOO_LARGE:
					strError = "MAPI Text too large.";
					break;
				case MapiMailError.MAPI_E_INVALID_SESSION:
					strError = "MAPI Invalid session.";
					break;
				case MapiMailError.MAPI_E_TYPE_NOT_SUPPORTED:
					strError = "MAPI Type not supported.";
					break;
				case MapiMailError.MAPI_E_AMBIGUOUS_RECIPIENT:
					strError = "MAPI Ambiguous recipient.";
					break;
				case MapiMailError.MAPI_E_MESSAGE_IN_USE:
					strError = "MAPI Message in use.";
					break;
				case MapiMailError.MAPI_E_NETWORK_FAILURE:
					strError = "MAPI Network failure.";
					break;
				case MapiMailError.MAPI_E_INVALID_EDITFIELDS:
					strError = "MAPI Invalid edit fields.";
					break;
				case MapiMailError.MAPI_E_INVALID_RECIPS:
					strError = "MAPI Invalid Recipients.";
					break;
				case MapiMailError.MAPI_E_NOT_SUPPORTED:
					strError = "MAPI Not supported.";
					break;
				case MapiMailError.MAPI_E_NO_LIBRARY:
					strError = "MAPI No Library.";
					break;
				case MapiMailError.MAPI_E_INVALID_PARAMETER:
					strError = "MAPI Invalid parameter.";
					break;
				case MapiMailError.SUCCESS_SUCCESS:
					break;
			}
			SetContext("SendMapiMail()");
			RaiseLogMessage(LogMessageSeverity.Error, "Error sending MAPI Email. Error: " + strError + " (code = " + m_LastError.ToString() + ").");
			RestoreContext();
		}

		#region MAPI interop

		/*
		Winerror.H defines the SCODE values returned by OLE interfaces. 
		Below are the most likely errors that may be returned from MAPISendMail.
		The scodes defined below have the folowing meanings:
		#define SUCCESS_SUCCESS                    0   
			   The call succeeded and the message was sent.

		#define MAPI_USER_ABORT                    1
			   The user canceled one of the dialog boxes. No message will be sent. 

		#define MAPI_E_FAILURE                     2
			 * One or more unspecified errors occurred. No message will be sent. 

		#define MAPI_E_LOGIN_FAILURE               3
			 * There was no default logon, and the user failed to log on successfully 
			 * when the logon dialog box was displayed. No message will be sent. 

		#define MAPI_E_DISK_FULL                   4
			 * Insufficient disk space for the operation. No message will be sent. 

		#define MAPI_E_INSUFFICIENT_MEMORY         5
			 * Insufficient memory for the operation. No message will be sent. 

		#define MAPI_E_BLK_TOO_SMALL               6
			 * Not currently used. 

		#define MAPI_E_TOO_MANY_SESSIONS           8
			 * Too many sessions of an application are depending on the DLL. 

		#define MAPI_E_TOO_MANY_FILES              9
			 * There are too many file attachments specified in 
			 * the lpFiles member of lpMessage. No message will be sent. 

		#define MAPI_E_TOO_MANY_RECIPIENTS         10
			 * There are too many recipients specified in the lpRecips member 
			 * of lpMessage. No message will be sent. 

		#define MAPI_E_ATTACHMENT_NOT_FOUND        11
			 * A specified attachment was not found. No message will be sent. 

		#define MAPI_E_ATTACHMENT_OPEN_FAILURE     12
			 * A specified attachment could not be opened. No message will 
			 * be sent. 

		#define MAPI_E_ATTACHMENT_WRITE_FAILURE    13
			 * The user is admnistratively forbidden from writing to the 
			 * temporary file. No message will be sent. 

		#define MAPI_E_UNKNOWN_RECIPIENT           14
			 * A specified recipient was not found in the address list. No 
			 * message will be sent. 

		#define MAPI_E_BAD_RECIPTYPE               15
			 * The type (TO, CC, BCC) for a specified recipient was not valid.
			 * No message will be sent. 

		#define MAPI_E_NO_MESSAGES                 16
			 * Not currently used. 

		#define MAPI_E_INVALID_MESSAGE             17
			 * The contents of the message were invalid. No message will be 
			 * sent. 

		#define MAPI_E_TEXT_TOO_LARGE              18
			 * The note text exceeded the implementation limit. No 
			 * message will be sent. 

		#define MAPI_E_INVALID_SESSION             19
			 * This is a bad parameter case--the MAPI handle was invalid. 

		#define MAPI_E_TYPE_NOT_SUPPORTED          20
			 * Not currently used. 

		#define MAPI_E_AMBIGUOUS_RECIPIENT         21
			 * A recipient matched more than one of either the MAPI display 
			 * name or the email address. No message will be sent. 

		#define MAPI_E_MESSAGE_IN_USE              22
			 * This is a server error that proper code should never encounter.

		#define MAPI_E_NETWORK_FAILURE             23
			 * A network failure occurred. No message will be sent.

		#define MAPI_E_INVALID_EDITFIELDS          24
			 * This is a server error that proper code should never encounter. 

		#define MAPI_E_INVALID_RECIPS              25
			 *The recipient was specified improperly and no message was sent. 

		#define MAPI_E_NOT_SUPPORTED               26
			 *One or more options are not supported. No message will be sent. 

		#define MAPI_E_NO_LIBRARY                  999
			 *MAPI could not locate the Inbox for the current mail session. 

		#define MAPI_E_INVALID_PARAMETER           998
			 *An incorrect parameter was passed to the function. No message
			 * will be sent.
		*/
		public enum MapiMailError
		{
			/// <summary>
			/// Values must match the Simple MAPI return codes exactly, because the native int
			/// result is marshalled straight into this enum. There is no code 7.
			/// </summary>
			SUCCESS_SUCCESS = 0,
			MAPI_USER_ABORT = 1,
			MAPI_E_FAILURE = 2,
			MAPI_E_LOGIN_FAILURE = 3,
			MAPI_E_DISK_FULL = 4,
			MAPI_E_INSUFFICIENT_MEMORY = 5,
			MAPI_E_BLK_TOO_SMALL = 6,
			MAPI_E_TOO_MANY_SESSIONS = 8,
			MAPI_E_TOO_MANY_FILES = 9,
			MAPI_E_TOO_MANY_RECIPIENTS = 10,
			MAPI_E_ATTACHMENT_NOT_FOUND = 11,
			MAPI_E_ATTACHMENT_OPEN_FAILURE = 12,
			MAPI_E_ATTACHMENT_WRITE_FAILURE = 13,
			MAPI_E_UNKNOWN_RECIPIENT = 14,
			MAPI_E_BAD_RECIPTYPE = 15,
			MAPI_E_NO_MESSAGES = 16,
			MAPI_E_INVALID_MESSAGE = 17,
			MAPI_E_TEXT_TOO_LARGE = 18,
			MAPI_E_INVALID_SESSION = 19,
			MAPI_E_TYPE_NOT_SUPPORTED = 20,
			MAPI_E_AMBIGUOUS_RECIPIENT = 21,
			MAPI_E_MESSAGE_IN_USE = 22,
			MAPI_E_NETWORK_FAILURE = 23,
			MAPI_E_INVALID_EDITFIELDS = 24,
			MAPI_E_INVALID_RECIPS = 25,
			MAPI_E_NOT_SUPPORTED = 26,
			MAPI_E_NO_LIBRARY = 999,
			MAPI_E_INVALID_PARAMETER = 998

		};

		/// <summary>
		/// C# wrapper for the MAPI32 DLL functions and structures.
		/// </summary>
		internal class MAPIHelperInterop
		{
			private MAPIHelperInterop()
			{
			}

			/// <summary>
			/// This is the structure MAPI uses to transfer data via the corresponding API function.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public class MapiMessage
			{
				/// <summary>
				/// Field order and types mirror the native MapiMessage; reordering breaks the call.
				/// Strings marshal as ANSI by default. Because this is a class, passing it to
				/// MAPISendMail passes a pointer to the marshalled structure.
				/// </summary>
				public int Reserved = 0;
				public string Subject = null;
				public string NoteText = null;
				public string MessageType = null;
				public string DateReceived = null;
				public string ConversationID = null;
				public int Flags = 0;
				public IntPtr Originator = IntPtr.Zero;
				/// <summary>
				/// Must equal the number of descriptors at Recipients.
				/// </summary>
				public int RecipientCount = 0;
				public IntPtr Recipients = IntPtr.Zero;
				public int FileCount = 0;
				public IntPtr Files = IntPtr.Zero;
			}

			/// <summary>
			/// This is the structure describing a single recipient of a MapiMessage.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public class MapiRecipDesc
			{
				/// <summary>
				/// Mirrors the native MapiRecipDesc layout; RecipientClass takes the RecipientType
				/// values.
				/// </summary>
				public int Reserved = 0;
				public int RecipientClass = 0;
				public string Name = null;
				public string Address = null;
				public int eIDSize = 0;
				public IntPtr EntryID = IntPtr.Zero;
			}

			// Constants used in Function to Option Selection

			public const int MAPI_LOGON_UI = 0x00000001;			/* Can prompt user */

			// External Functions

			[DllImport("MAPI32.DLL")]
			public static extern MapiMailError MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flg, int rsv);

			[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
			public static extern int MAPILogon(
				IntPtr hwnd, string prf, string pw,
				int flg, int rsv, ref IntPtr sess);
		}
		#endregion

		/// <summary>
		/// Structure used to define file name and path of attached file
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class MapiFileDescriptor
		{
			/// <summary>
			/// Mirrors the native MapiFileDesc layout; the field order must not change. type stays
			/// Zero.
			/// </summary>
			public int reserved = 0;
			public int flags = 0;
			public int position = 0;
			/// <summary>
			/// Location-independent pathname of the file
			/// </summary>
			public string path = null;
			/// <summary>
			///  C-style name for the attachment
			/// </summary>
			public string name = null;
			public IntPtr type = IntPtr.Zero;
		}

		/// <summary>
		/// Enumeration used to define Type of email recipient
		/// like To: CC: and BCC:
		/// </summary>
		#region Recipient type
		public enum RecipientType
		{
			/// <summary>
			/// Reciptype TO
			/// </summary>
			To = 1,
			/// <summary>
			/// Recipttype CC
			/// </summary>
			CC = 2,
			/// <summary>
			/// Recipttype BCC
			/// </summary>
			BCC = 3,
		};
		#endregion

	}
}
