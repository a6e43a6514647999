/*
 * Runs callbacks so that subscribers of two events on a shared, lazily created instance can vet
 * and absorb their exceptions. Filter decides, inside the exception filter, whether the catch
 * block is entered at all. When no one listens to Filter, an exception is caught only if Catch has
 * subscribers. Catch then decides whether the exception is swallowed or rethrown with its original
 * stack.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
    public class ExceptionHelper
    {
        public static ExceptionHelper Default { get { return @default.Value; } }

        public void RunWithExceptionHandling(object source, Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e) when (FilterException(source, e))
            {
                bool throwException = !CatchException(source, e);
                if (throwException)
                    throw;
            }
        }

        bool FilterException(object source, Exception e)
        {
            bool handled = Catch != null;
            if (Filter != null)
            {
                var ea = new ExceptionHelperEventArgs() { Exception = e };
                Filter(source, ea);
                handled = ea.Handled;
            }
            return handled;
        }

        bool CatchException(object source, Exception e)
        {
            if (Catch != null)
            {
                var ea = new ExceptionHelperEventArgs() { Exception = e };
                Catch(source, ea);
                return ea.Handled;
            }
            return false;
        }

        public event EventHandler<ExceptionHelperEventArgs> Catch;
        public event EventHandler<ExceptionHelperEventArgs> Filter;

        static readonly Lazy<ExceptionHelper> @default = new Lazy<ExceptionHelper>();

        public static string GetErrorMessage(Exception e)
        {
            // Walks to the innermost exception, so an exception that wraps a second one, which
            // wraps a third, reports the third one's message.
            for(; e.InnerException != null; e = e.InnerException) ;
            return e.Message;
        }
    }
    public class ExceptionHelperEventArgs
    {
        public bool Handled { get; set; }
        public Exception Exception { get; set; }
    }
}
