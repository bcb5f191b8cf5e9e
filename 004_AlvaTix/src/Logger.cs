/*
 * Appends timestamped lines to one log file per process, setting itself up lazily on first use.
 * Log takes the shared lock and calls Initialize, which builds the file name once from the
 * assembly name, process id and date. It can also route app domain unhandled exceptions back into
 * Log. Each call opens the file, writes and closes it, adding a header line on the first write.
 * Exceptions from setup or writing are caught and discarded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace AlvaTix
{
   public static class Logger
   {
      #region   Interface

      [Flags]
      public enum Flags
      {
         None = 0x00,
         CatchUnhandled = 0x01
      }

      public static bool Initialize ()
      {
         lock (_padlock)
         {
            // Taking the lock again inside the overload is allowed because the same thread can
            // re-enter a lock it already holds.
            Initialize (Flags.CatchUnhandled);
         }
         return (_isInitialized);
      }

      public static bool Initialize (Flags flags)
      {
         lock (_padlock)
         {
            if (!_isInitialized && !_initFailed)
            {
               try
               {
                  // Set before any work, so an exception partway through leaves it true and later
                  // calls skip setup and return false.
                  _initFailed = true;

                  // A rooted path with no drive letter, so it resolves against the root of the
                  // current drive.
                  String logDirectory = @"\logs\";
                  if (!Directory.Exists (logDirectory))
                  {
                     Directory.CreateDirectory (logDirectory);
                  }

                  String name = Assembly.GetCallingAssembly ().GetName ().Name;
                  String pid = System.Diagnostics.Process.GetCurrentProcess ().Id.ToString ();
                  String date = System.DateTime.Now.ToString ("yyyyMMdd");
                  // The name follows the pattern name_pid_yyyyMMdd.log, so each process gets its
                  // own file for the day it initialized.
                  _fileName = logDirectory + name + "_" + pid + "_" + date + ".log";

                  if ((flags & Flags.CatchUnhandled) == Flags.CatchUnhandled)
                  {
                     // Runs at most once, because this block is guarded by the initialized flag.
                     AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler (CurrentDomain_UnhandledException);
                  }

                  _isInitialized = true;
                  _initFailed = false;
               }
               catch(Exception x) {}
            }
         }
         return (_isInitialized);
      }

      public static void Log(String message)
      {
         Log (message, null);
      }

      public static void Log(String message, Exception exception)
      {
         StreamWriter file = null;
         try
         {
            lock (_padlock)
            {
               if (Initialize ())
               {
                  // Each line starts with a millisecond timestamp and the managed thread id,
                  // separated by commas.
                  String date = DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff") + ", " + Thread.CurrentThread.ManagedThreadId + ", ";
                  file = File.AppendText (_fileName);
                  // Static flag, so the header line with assembly name and version is written only
                  // once per process.
                  if (!_hasWritten)
                  {
                     String version = Assembly.GetCallingAssembly ().GetName ().Version.ToString ();
                     String name = Assembly.GetCallingAssembly ().GetName ().Name;
                     _hasWritten = true;
                     file.WriteLine (date + name + " " + version + " ===============================================================================================================================");
                  }
                  file.WriteLine (date + message);
                  if (exception != null)
                  {
                     // Writes the exception's string form, which includes its message and stack
                     // trace.
                     file.WriteLine (exception);
                  }

               }
            }
         }
         catch (Exception x) {}
         finally
         {
            if (file != null)
            {
               try	{ file.Close (); }
               catch (Exception x) {}
            }
         }
      }

	  public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
	  {
		 // If the thrown object is not an Exception, the cast yields null and only the message is
		 // logged.
		 Logger.Log ("Unhandled Exception: CurrentDomain_UnhandledException", e.ExceptionObject as Exception);
	  }


      #endregion

      #region   Implementation

      /// <summary>
      /// Guards every read and write of the fields below and the file append.
      /// </summary>
      private static object _padlock = new object ();
      private static bool _isInitialized = false;
      private static bool _initFailed = false;
      private static bool _hasWritten = false;
      /// <summary>
      /// Stays null until initialization succeeds, and is then reused by every Log call.
      /// </summary>
      private static String _fileName = null;

      #endregion
   }
}
