/*
 * Three event handler delegate shapes carrying a sender and zero, one or two values.
 */
namespace MisaVia.Delegates
{
  public delegate void VoidGeneric(object sender);

  public delegate void VoidGeneric<T>(object sender, T value);

  public delegate void VoidGeneric<T, K>(object sender, T value1, K value2);
}
