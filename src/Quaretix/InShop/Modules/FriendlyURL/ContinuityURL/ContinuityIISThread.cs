using System;
using System.Threading;
using System.Web.Hosting;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.Modules.FriendlyURL.ContinuityURL
{
  /// <summary>
  /// Thread wrapper zajištující, že se thread ukončí ještě před ukončením IIS process, 
  /// nebo spuštěním destruktoru AppDomain. Zároveň poskytuje callback funkci pro thread pro 
  /// informování threadu o ukončení ze strany IIS
  /// </summary>
  internal class ContinuityIISThread : IRegisteredObject
  {
    /// <summary>
    /// Delegate pro callback pro zjištění, zda může být thread předčasně ukončen
    /// </summary>
    /// <returns>Vrací true, jestliže může být thread předčasně ukončen, jinak false</returns>
    public delegate bool d_Stopped();

    /// <summary>
    /// Delegate pro callback spuštění threadu 
    /// V threadu by vždy bylo mělo kontrolováno, zda není přijat příkaz udajíci ukončení. 
    /// Vlastní těla workerů by měla tento příkaz přijmout a ukončit se. Takto obsluhovaný thread je 
    /// ukončen správně ještě před unloadem AppDomain.
    /// </summary>
    public delegate void d_DoWork(object O, ContinuityURLSettings Settings, d_Stopped Stopped);

    /// <summary>
    /// Lock jejíž podstatou je zajistit, kontorlu a start threadu
    /// </summary>
    private object _iisLock = new object();
    /// <summary>
    /// Prosměnná, se kterou se žárovňí operuje pro start / stop threadu
    /// </summary>
    private System.Threading.Thread _iisThread = null;

    /// <summary>
    /// Zjištuj, zda mohlo dojít k ukončení threadu
    /// </summary>
    private LockBool _stoped = new LockBool(false);

    /// <summary>
    /// Zajištuje jednoduchou kontrolu, zda aktuálně neprobíhá start threadu
    /// </summary>
    private LockBool _starting = new LockBool(false);

    /// <summary>
    /// Pracovní data conitnuity threadu
    /// </summary>
    private ContinuityURLSettings _settings = null;

    /// <summary>
    /// Delegát pro vlastní práci threadu
    /// </summary>
    private d_DoWork _doWork = null;

    /// <summary>
    /// Vytváří instanci
    /// </summary>
    /// <param name="settings">Pracovní data continuity threadu</param>
    /// <param name="doWork">Delegát pro vlastní práci threadu</param>
    public ContinuityIISThread(ContinuityURLSettings settings, d_DoWork doWork)
    {
      _settings = settings;
      _doWork = doWork;
    }

    /// <summary>
    /// Zjištuj, zda mohlo dojít k ukončení threadu
    /// </summary>
    private bool Stoped
    {
      get
      {
        return this._stoped.Bool;
      }
      set
      {
        this._stoped.Bool = value;
      }
    }

    /// <summary>
    /// Metoda zajisťující start threadu 
    /// </summary>
    /// <param name="o">Parametr předaný do threadu, hodnota typicky null</param>
    /// <param name="Priority">Priorita zpracování threadu</param>
    public void Start(object o, ThreadPriority Priority)
    {
      bool doStart = false;
      lock (this._iisLock)
      {
        // thread neexistuje a start právě neprobíhá
        if (this._iisThread == null && !this._starting.Bool)
        {
          // pokus o start threadu
          this._starting.Bool = true;
          doStart = true;
        }
      }
      
      // doStart is what limits the start to the one caller that claimed it under the lock;
      // _starting alone is shared with any concurrent caller.
      if (this._starting.Bool && doStart)
      {
        // thread nebylo po unloadu znovu spouštěn
        if (!this.Stoped)
        {
          // informuj hostitele o spuštění threadu
          this.WorkStarted();

          // The thread is created only after registration, so the host can already call Stop while
          // it is being set up; the recheck below covers that window.
          this._iisThread = new Thread(new ParameterizedThreadStart(this.Work));
          this._iisThread.Priority = Priority;

          // může dojít ještě před startem i ke stopu
          if (this.Stoped)
          {
            // už bychom mohli i zrušit
            try { this._iisThread.Abort(); }
            catch { }
          }
          else
          {
            // nastartuj thread
            this._iisThread.Start(o);
          }
        }
        // reset --> opětovné povolení startu
        this._starting.Bool = false;
      }
    }


    /// <summary>
    /// Stop metoda zajišťující ukončení běhu threadu
    /// </summary>
    /// <param name="immediate">Indikuje promptní nebo dočasné ukončení</param>
    public void Stop(bool immediate)
    {
      // notifikuj vnitřní callback metody
      this.Stoped = true;
      System.Threading.Thread thread = null;
      // The reference is copied under the lock because Work clears _iisThread when it finishes,
      // and Join or Abort must not run on null.
      lock (this._iisLock)
      {
        if (this._iisThread != null)
        {
          thread = this._iisThread;
        }
      }
      // thread neexistuje buď není spuštěn ještě běžel, 
      // nebo právě běží, ale metoda Start zrovna nepracuje s
      // proměnou _iisThread
      if (thread != null)
      {
        // okamžitý zákaz
        if (immediate)
        {
          try { thread.Abort(); } catch { }
        }
        else
        {
          // trochu času mu ještě dej
          if (!thread.Join(5000))
          {
            // thread nedoběhl v danném časovém intervalu 5 sekund...taktéž konec.....
            try { thread.Abort(); } catch { }
          }
        }
      }
    }

    /// <summary>
    /// Reset ContinuityIISThread - vyvolání před startem threadu, 
    /// ututěné, jestliže se jedná o první inicializaci, jinak zajištuje 
    /// opětovnou možnost spustit thread
    /// </summary>
    public void Reset()
    {
      // Stop sets Stoped for good, and Start refuses to run while it is set, so Reset must be
      // called before the thread can be started again.
      this._stoped.Bool = false;
      this._iisThread = null;
    }

    /// <summary>
    /// Zaregistruje thread v IIS
    /// </summary>
    private void WorkStarted()
    {
      // Registration lets the hosting environment call Stop on this object when the application
      // shuts down.
      HostingEnvironment.RegisterObject(this);
    }

    /// <summary>
    /// Odregistruje thread v IIS
    /// </summary>
    private void WorkFinished()
    {
      // informuj hostitele o ukončení threadu
      HostingEnvironment.UnregisterObject(this);
    }

    /// <summary>
    /// Continuity thread
    /// </summary>
    /// <param name="o"></param>
    private void Work(object o)
    {
      try
      {
        // The worker receives a callback instead of the flag itself, so every call reads the
        // current value of Stoped and notices a Stop issued after the work began.
        if (this._doWork != null)
          this._doWork(o, this._settings, () => { return Stoped; });
      }
      // ještě informuj o ukončení běhu
      finally
      {
        // Clearing _iisThread and unregistering under the same lock that Start uses means Start
        // never sees a live reference to a thread that has already finished.
        lock (this._iisLock)
        {
          this._iisThread = null;
          // informuj hostitele o dokončení threadu
          this.WorkFinished();
        }
      }
    }
  }
}
