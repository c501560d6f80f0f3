/*
 * Routes all logging through one static VLog instance held in s_logImpl, so callers never pass a
 * logger around. NewLog must run first: it builds that instance from a Storage, and its
 * three-argument overload can also wrap it for synchronization and add a declaration. Every
 * Message, Warning, Error and Exception overload forwards unchanged to the current instance. The
 * Format variants build the text with string.Format and then call those same overloads. Until
 * NewLog runs the field is null, so any property or log call throws NullReferenceException.
 */
using System;
using Cyleno.Common;
using CommonTools;

namespace Cyleno.Common
{
    public class Log
    {
        /// <summary>
        /// The single shared logger every static member forwards to; NewLog and MakeSynchronized
        /// replace it, so later calls go to the newest instance.
        /// </summary>
        private static VLog s_logImpl;

        public static void NewLog(Storage storage)
        {
            s_logImpl = new VLog(storage);
        }

        /// <summary>
        /// The order matters: the new instance must exist before MakeSynchronized wraps it and
        /// AddDeclaration writes to it. Only this overload also calls CommonTools.LogFile.NewLog
        /// with the storage's FullName.
        /// </summary>
        public static void NewLog(Storage storage, bool isSynchronized, bool addDeclaration)
        {
            NewLog(storage);
            if (isSynchronized)
                MakeSynchronized();
            if (addDeclaration)
                AddDeclaration();
            
            CommonTools.LogFile.NewLog(storage.FullName,false);
        }

        /// <summary>
        /// Replaces the shared instance with whatever VLog.Synchronized returns for it; a second
        /// call passes the already wrapped instance back in.
        /// </summary>
        public static void MakeSynchronized()
        {
            s_logImpl = VLog.Synchronized(s_logImpl);
        }

        /// <summary>
        /// Reads the same field the properties use directly, so both paths always reach the same
        /// instance.
        /// </summary>
        private static VLog CurrentLog
        {
            get { return s_logImpl; }
        }

        #region Properties

        public static LogOptions Options
        {
            get { return s_logImpl.Options; }
        }
        public static Storage Storage
        {
            get { return s_logImpl.Storage; }
        }

        #endregion

        #region Service methods

        public static void AddDeclaration()
        {
            s_logImpl.AddDeclaration();
        }

        #endregion

        #region Log methods

        #region Info

        public static void Message(string text)
        {
            CurrentLog.Message(text);
        }
        public static void Message(string text, string desc)
        {
            CurrentLog.Message(text, desc);
        }
        public static void Message(LogLevels level, string text)
        {
            CurrentLog.Message(level, text);
        }
        public static void Message(LogLevels level, string text, string desc)
        {
            CurrentLog.Message(level, text, desc);
        }

        #endregion

        #region Warning

        public static void Warning(string text)
        {
            CurrentLog.Warning(text);
        }
        public static void Warning(string text, string desc)
        {
            CurrentLog.Warning(text, desc);
        }
        public static void Warning(LogLevels level, string text)
        {
            CurrentLog.Warning(level, text);
        }
        public static void Warning(LogLevels level, string text, string desc)
        {
            CurrentLog.Warning(level, text, desc);
        }

        #endregion

        #region Error

        public static void Error(string text)
        {
            CurrentLog.Error(text);
        }
        public static void Error(string text, string desc)
        {
            CurrentLog.Error(text, desc);
        }
        public static void Error(LogLevels level, string text)
        {
            CurrentLog.Error(level, text);
        }
        public static void Error(LogLevels level, string text, string desc)
        {
            CurrentLog.Error(level, text, desc);
        }

        #endregion

        #region Exception

        public static void Exception(Exception exc)
        {
            CurrentLog.Exception(exc);
        }
        public static void Exception(Exception exc, string text)
        {
            CurrentLog.Exception(exc, text);
        }
        public static void Exception(LogLevels level, Exception exc, string text)
        {
            CurrentLog.Exception(level, exc, text);
        }

        #endregion

        #endregion

        #region Formated log methods

        #region Info

        /// <summary>
        /// string.Format runs before anything reaches the log, so a malformed format string throws
        /// FormatException here. For example, FormatMessage("{0} of {1}", 3, 5) logs "3 of 5".
        /// </summary>
        public static void FormatMessage(string text, params object[] args)
        {
            Log.Message(string.Format(text, args));
        }
        public static void FormatMessage(LogLevels level, string text, params object[] args)
        {
            Log.Message(level, string.Format(text, args));
        }

        #endregion

        #region Warning

        public static void FormatWarning(string text, params object[] args)
        {
            Log.Warning(string.Format(text, args));
        }
        public static void FormatWarning(LogLevels level, string text, params object[] args)
        {
            Log.Warning(level, string.Format(text, args));
        }

        #endregion

        #region Error

        public static void FormatError(string text, params object[] args)
        {
            Log.Error(string.Format(text, args));
        }
        public static void FormatError(LogLevels level, string text, params object[] args)
        {
            Log.Error(level, string.Format(text, args));
        }

        #endregion

        #region Exception

        /// <summary>
        /// The formatted text goes to Exception(exc, text) together with the exception, so the
        /// exception is logged with that text attached.
        /// </summary>
        public static void FormatException(Exception exc, string text, params object[] args)
        {
            Log.Exception(exc, string.Format(text, args));
        }
        public static void FormatException(LogLevels level, Exception exc, string text, params object[] args)
        {
            Log.Exception(level, exc, string.Format(text, args));
        }

        #endregion

        #endregion

    }
}
