namespace MisaVia
{
  using System;

  /// <summary>
  /// One shared instance per type. Instance only creates it; Init runs Initialise the first time
  /// it is called, so the owner decides when the heavy set-up happens.
  /// </summary>
  public abstract class Singleton<T> where T : Singleton<T>, new()
  {
    private static readonly Lazy<T> mInstance = new Lazy<T>(() => new T());
    private readonly object mLock = new object();
    private bool mInitialised;

    public static T Instance
    {
      get
      {
        return mInstance.Value;
      }
    }

    public void Init()
    {
      lock (this.mLock)
      {
        if (this.mInitialised)
        {
          return;
        }
        this.mInitialised = true;
      }
      this.Initialise();
    }

    protected virtual void Initialise()
    {
    }
  }
}
