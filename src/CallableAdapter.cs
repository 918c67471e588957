/*
 * Adapts a plain delegate to Boo's ICallable: either a parameterless function or an action taking
 * one HashObject.
 */
using System;

public class CallableAdapter : Boo.Lang.ICallable
{
        private Func<object> func;
        private Action<HashObject> action;

        public CallableAdapter(Func<object> func)
        {
                this.func = func;
        }

        public CallableAdapter(Action<HashObject> action)
        {
                this.action = action;
        }

        /// <summary>
        /// An action wins and gets the first argument as HashObject or null; otherwise the
        /// function's result, or null.
        /// </summary>
        public virtual object Call(object[] args)
        {
                if (action != null)
                {
                        action(args != null && args.Length > 0 ? args[0] as HashObject : null);
                        return null;
                }
                return func != null ? func() : null;
        }
}
