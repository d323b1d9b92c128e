/*
 * Lets a delegate be handed out without keeping its target object alive. The constructor stores
 * the target in a WeakReference and the method as MethodInfo, then asks the subclass for a
 * mediator delegate of the same type. Each call through the mediator rebuilds a delegate to the
 * target and invokes it, or does nothing once the target is gone. The implicit conversion yields
 * the mediator, so an instance can be attached wherever T is expected, as
 * WeakLoggingPriorityChangedDelegator does for FileLog priority changes.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Reflection;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>Slouží k protažení delegáta ala weakReference</summary>
    public abstract class WeakReferenceDelegator<T>
    {
        private readonly WeakReference _Target;
        private readonly MethodInfo _TargetMethod;
        private readonly T _MediatorDelegate;
        /// <summary>
        /// Set once the target is found gone; volatile so every thread sees it and skips further
        /// attempts.
        /// </summary>
        private volatile bool _TargetCollected = false;

        protected abstract T GetMediatorDelegate();

        //Úžasný hack, neuhodne to, ale udělá to
        public static implicit operator T(WeakReferenceDelegator<T> This)
        {
            if ((This == null) || (This.Equals(default(T)))) 
            {
                return default(T);
            }
            else return This._MediatorDelegate;
        }

        public WeakReferenceDelegator(T TargetDelegate)
        {
            // T is checked at run time to be Delegate or a delegate type.
            if ((typeof(T) != typeof(Delegate)) && (!typeof(T).IsSubclassOf(typeof(Delegate))))
                throw new Exception("Invalid generic parameter: " + typeof(T).FullName + "  - T must inherit from System.Delegate.");
            if (TargetDelegate == null)
                throw new ArgumentNullException("TargetDelegate");
            if (TargetDelegate as Delegate == null)
                throw new ArgumentException("Invalid type: " + TargetDelegate.GetType().FullName, "TargetDelegate");
            // Only the delegate's Target goes into the WeakReference, so this object holds no
            // strong reference to it.
            _Target = new WeakReference((TargetDelegate as Delegate).Target);
            _TargetMethod = (TargetDelegate as Delegate).Method;
            FriendlyURLLog.Log.Write("Vytvorena slaba reference na objekt typu " + _Target.GetType().Name, LoggingPriority.DEBUG);
            // Called from the base constructor, so the subclass override runs before the subclass
            // constructor body.
            _MediatorDelegate = GetMediatorDelegate();
            if (_MediatorDelegate as Delegate == null) new Exception("Invalid Delegate");
        }

        /// <summary>Pokud je mozne provede zavolani cileoveho (zadaneho v konstruktoru) delegata. Pokud uz ne, pouze tichounce zustane.</summary>
        protected void InvokeTargetDelegete(object[] Params)
        {
            // Fast exit once the target is known to be collected.
            if (_TargetCollected) return;
            try
            {
                // Reading Target once into a local keeps the object alive for the rest of the
                // call.
                object _TargetTarget = _Target.Target;
                if (_TargetTarget == null)
                {
                    //reference byla zrusena
                    _TargetCollected = true;
                }
                else
                {
                    //zavolam delegata
                    Delegate _TargetDelegat = Delegate.CreateDelegate(typeof(T), _TargetTarget, _TargetMethod, true);
                    FriendlyURLLog.Log.Write("Spoustim delegata", LoggingPriority.DEBUG);
                    // A fresh delegate bound to the live target is built on each call with
                    // CreateDelegate set to throw on binding failure, and DynamicInvoke passes
                    // Params as its arguments.
                    _TargetDelegat.DynamicInvoke(Params);
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException is treated like a collected target, so later calls
                // do nothing; other exceptions reach the caller.
                _TargetCollected = true;
            }
        }
    }

    internal class WeakLoggingPriorityChangedDelegator : WeakReferenceDelegator<FileLog.LoggingPriorityChangeDelegate>
    {
        internal WeakLoggingPriorityChangedDelegator(FileLog.LoggingPriorityChangeDelegate TargetDelegate)
            : base(TargetDelegate)
        {
        }

        protected override FileLog.LoggingPriorityChangeDelegate GetMediatorDelegate()
        {
            return new FileLog.LoggingPriorityChangeDelegate(MediatorDelegate);
        }

        private void MediatorDelegate(LoggingPriority NewLoggingPriority)
        {
            // Packs the new priority as the single argument for the target's handler.
            InvokeTargetDelegete(new object[] { NewLoggingPriority });
        }
    }
}
