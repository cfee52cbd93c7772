// Stand-in for the third-party WizardBase library, which no package registry serves: written
// from the calls of FrmWizard and its Designer only.
using System.ComponentModel;

namespace WizardBase
{
    public delegate void GenericCancelEventHandler<T>(object sender, GenericCancelEventArgs<T> tArgs);

    /// <summary>
    /// Cancellable event data that carries the object raising the event.
    /// </summary>
    public class GenericCancelEventArgs<T> : CancelEventArgs
    {
        public T Value { get; private set; }

        public GenericCancelEventArgs(T pValue)
        {
            Value = pValue;
        }
    }
}
