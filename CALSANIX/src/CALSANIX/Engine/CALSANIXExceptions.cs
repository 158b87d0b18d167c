/*
 * InitExceptions subscribes MyHandler to the app domain's UnhandledException event, and that
 * handler writes the unhandled exception's message to the console. It then throws and catches a
 * test exception, printing its message. Finally it throws an exception with the message InitOK to
 * its caller.
 */
using System;

namespace CALSANIX.Engine
{
    public class CALSANIXExceptions  // NOTE: this is instance class, not static
    {
        public void InitExceptions()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Each call adds one more subscription.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);

            try
            {
                throw new Exception("1");
            }
            catch (Exception e)
            {
                Console.WriteLine("Catch clause caught : " + e.Message);
            }

            throw new Exception("InitOK");
        }

        static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            Console.WriteLine("MyHandler caught : " + e.Message);
        }
    }
}
