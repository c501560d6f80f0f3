/*
 * Reports the progress of a long-running process to listeners through static events, so every
 * subscriber sees messages from every Notificator instance. Each instance keeps one main Message
 * that the Fire methods overwrite in place and then raise through MsgEvent. A handler can request
 * cancellation, which, depending on the method, throws CancelException, is passed back through an
 * out flag, or is ignored for final states. The main message can be turned into an XML-then-Base64
 * string and restored, so its state can travel as text.
 */
using System;
using System.Text;

namespace Utilities
{
	[Serializable()]
	public class Notificator: MarshalByRefObject
	{
		#region Delaration of Events
		/// <summary>
		/// A handler sets bCancel to true to request cancellation; with several subscribers, the
		/// out value seen by the caller is the one left by the last handler invoked.
		/// </summary>
		public delegate void MsgEventHandler(Notificator.Message msg,out bool bCancel);
		public delegate void ResultEventHandler(string id, MessageType msgType);
		public  static event MsgEventHandler MsgEvent;
		public static event ResultEventHandler ResultEvent;
		#endregion
	
		/// <summary>
		/// Passes only the ID and current type of the main message, not its texts or progress.
		/// </summary>
		public void FireResultEvent()
		{
			if(ResultEvent!=null) 
			{
				ResultEvent(this.m_MainMessage.ID, this.m_MainMessage.Type);
			}
		}		
		
		public static void FireMsgEvent(Message msg, out bool bCancel)
		{
			// With no subscribers the flag stays false, so an unobserved process is never
			// cancelled.
			bCancel = false;
			if (MsgEvent != null)
			{
				bool nc;
				MsgEvent(msg, out nc);
				bCancel = nc;
			}
		}
		/// <summary>
		/// Turns a cancel request into a CancelException, so a caller that ignores cancellation
		/// still stops at its next report.
		/// </summary>
		public static void FireMsgEvent(Message msg)
		{
			if (MsgEvent != null)
			{
				bool nc;
				MsgEvent(msg, out nc);
				if (nc)
				{
					throw new CancelException("Process was cancelled by user");
				}
			}
		}
		/// <summary>
		/// Used for final states (success, error, warning), where a cancel request has nothing left
		/// to stop.
		/// </summary>
		public static void FireMsgEventIgnorCancel(Message msg)
		{
			if (MsgEvent != null)
			{
				bool nc;
				MsgEvent(msg, out nc);
			}
		}
		/// <summary>
		/// Returns encoded main message string.
		/// </summary>
		/// <returns></returns>
		public string GetMainMessageCode()
		{
			// Encoding.Unicode gives UTF-16 bytes, so InitMainMessageByCode must decode with the
			// same encoding; for example, a 100-character XML string becomes 200 bytes and 268
			// Base64 characters.
			byte[]   buff=Encoding.Unicode.GetBytes(m_MainMessage.Serialize());    

			return Convert.ToBase64String(buff);
		}
		/// <summary>
		/// Replaces the whole main message, including its ID; invalid Base64 or XML throws from
		/// Convert or the serializer.
		/// </summary>
		public void InitMainMessageByCode(string code)
		{
			byte[]   buff=Convert.FromBase64String(code);    
			string mc=Encoding.Unicode.GetString(buff);
			m_MainMessage=Utilities.Notificator.Message.Deserealize(mc);
		}
		/// <summary>
		/// XmlSerializer writes the public read-write properties, and it needs the parameterless
		/// constructor to rebuild the object.
		/// </summary>
		[Serializable()]
		public class Message :XmlStringSerializable<Notificator.Message>
		{
			public Message(string sID)
			{
				m_ID = sID;
			}
			public Message()
			{}
			[System.Xml.Serialization.XmlElement()]
			public MessageType Type
			{
				get{return m_Type;}
				set{m_Type = value;} 
			}
			[System.Xml.Serialization.XmlElement()]
			public string ID
			{
				get{return m_ID;}
				set{m_ID=value;}
			}
			[System.Xml.Serialization.XmlElement()]
			public string DetailedMessage
			{
				get{return m_DetailedMessage;}
				set{m_DetailedMessage = value;}
			}
			[System.Xml.Serialization.XmlElement()]
			public string MsgString
			{
				get{return m_MsgString;}
				set{m_MsgString = value;}
			}
			[System.Xml.Serialization.XmlElement()]
			public Int32 Progress
			{
				get{return m_iProgress;}
				set{m_iProgress = value;}
			}
			
			private MessageType	m_Type;
			private int		m_iProgress;
			private string	m_ID = string.Empty;
			private string	m_MsgString = string.Empty;
			private string	m_DetailedMessage = string.Empty;

		}	
		/// <summary>
		/// Created up front so the Fire methods can write to it from the first call.
		/// </summary>
		private Message m_MainMessage = new Message();

		public Notificator(string sID)
		{
			this.m_MainMessage.ID = sID;
		}
		public string ID
		{
			get
			{
				return this.m_MainMessage.ID;
			}
		}
		public Notificator()
		{}
		/// <summary>
		/// Builds a multi-line dump of the main message, writing an explicit "== null" line for
		/// each missing value instead of throwing.
		/// </summary>
		public string GetLogString()
		{
			System.Text.StringBuilder sb=new StringBuilder();
			if (m_MainMessage == null)
				sb.AppendLine("m_MainMessage == null");
			else
			{
				if (m_MainMessage.MsgString != null)
					sb.AppendLine("m_MainMessage.MsgString: " + m_MainMessage.MsgString);
				else
					sb.AppendLine("m_MainMessage.MsgString == null");
				if (m_MainMessage.DetailedMessage != null)
					sb.AppendLine("m_MainMessage.DetailedMessage: " + m_MainMessage.DetailedMessage);
				else
					sb.AppendLine("m_MainMessage.DetailedMessage == null");
				if (m_MainMessage.ID != null)
					sb.AppendLine("m_MainMessage.ID: " + m_MainMessage.ID);
				else
					sb.AppendLine("m_MainMessage.ID == null");
				sb.AppendLine("m_MainMessage.Progress: " + m_MainMessage.Progress.ToString());
				sb.AppendLine("m_MainMessage.Type: " + m_MainMessage.Type.ToString());
			}
			return sb.ToString();
		}

		public void FirePending(string sMessage)
		{
			// Both texts get the same string; progress keeps its previous value.
			this.m_MainMessage.Type = MessageType.PENDING;
			this.m_MainMessage.MsgString = sMessage;
			this.m_MainMessage.DetailedMessage = sMessage;
			FireMsgEvent(this.m_MainMessage);
		}
		/// <summary>
		/// A cancel request from any handler throws CancelException out of this call.
		/// </summary>
		public void FireRunning(string sMsg, string sDetailedMsg, int progress)
		{
			UpdateLastRunningMessage(sMsg, sDetailedMsg, progress);
			FireMsgEvent(this.m_MainMessage);
		}
		private void UpdateLastRunningMessage(string sMsg, string sDetailedMsg, int progress)
		{
			this.m_MainMessage.Type = MessageType.RUNNING;
			this.m_MainMessage.MsgString = sMsg;
			this.m_MainMessage.DetailedMessage = sDetailedMsg;
			this.m_MainMessage.Progress = progress;
		}
		/// <summary>
		/// Same update as the overload above, but a cancel request is returned in bCancel instead
		/// of thrown.
		/// </summary>
		public void FireRunning(string sMsg, string sDetailedMsg, int progress, out bool bCancel)
		{
			UpdateLastRunningMessage(sMsg, sDetailedMsg, progress);
			FireMsgEvent(this.m_MainMessage, out bCancel);
		}
		/// <summary>
		/// Keeps the previous texts and changes only the type and the progress.
		/// </summary>
		public void FireRunning(int progress)
		{
			this.m_MainMessage.Type = MessageType.RUNNING;
			this.m_MainMessage.Progress = progress;
			FireMsgEvent(this.m_MainMessage);
		}
		public void FireRunning(int progress, out bool bCancel)
		{
			// Only progress changes here; the type stays whatever the last Fire call set.
			this.m_MainMessage.Progress = progress;
			FireMsgEvent(this.m_MainMessage, out  bCancel);
		}
		public void FireSuccess(string msg)
		{
			// Progress keeps its last value, so listeners see the final percentage that was
			// reported.
			this.m_MainMessage.Type = MessageType.SUCCESS;
			this.m_MainMessage.MsgString = msg;
			this.m_MainMessage.DetailedMessage = msg;
			FireMsgEventIgnorCancel(this.m_MainMessage);
		}

		public void FireError(string msg)
		{
			this.m_MainMessage.Type = MessageType.ERROR;
			this.m_MainMessage.MsgString = msg;
			this.m_MainMessage.DetailedMessage = msg;
			FireMsgEventIgnorCancel(this.m_MainMessage);
		}
		public static void FireError(string msgID, string msg)
		{
			// Uses a fresh message with its own ID and leaves every instance's main message
			// untouched; the static event still reaches all subscribers.
			FireMsgEventIgnorCancel(new Message(msgID){MsgString = msg, DetailedMessage = msg, Progress = 0, Type = MessageType.ERROR});
		}
		public void FireWarning(string msg)
		{
			this.m_MainMessage.Type = MessageType.WARNING;
			this.m_MainMessage.MsgString = msg;
			this.m_MainMessage.DetailedMessage = msg;
			FireMsgEventIgnorCancel(this.m_MainMessage);
		}
		/// <summary>
		/// Type of message
		/// </summary>
		public enum MessageType
		{
			PENDING,
			RUNNING,
			SUCCESS,
			WARNING,
			ERROR,
			/// <summary>
			/// Each alias shares its value with a main member; for example, OUT equals RUNNING, so
			/// after assignment the two cannot be told apart and listeners must compare values, not
			/// names.
			/// </summary>
			OUT = RUNNING, SUCCESSFUL = SUCCESS, mtSUCCESS = SUCCESS, mtERROR = ERROR, mtWARNING = WARNING
		}

		/// <summary>
		/// Reflects the last Fire call on this instance, or PENDING, the enum's zero value, before
		/// any call.
		/// </summary>
		public MessageType LastMessageType 
		{
			get 
			{
				return this.m_MainMessage.Type;
			}
		}
	}
}
