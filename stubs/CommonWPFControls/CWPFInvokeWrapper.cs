// Replaces part of the maker's CommonWPFControls library: calls run on the thread of a WPF object.
using System;
using System.Windows.Threading;

namespace IXRIRIO.CommonWPFControls
{
    public class CWPFInvokeWrapper
    {
        private Dispatcher m_dispatcher;

        public CWPFInvokeWrapper(DispatcherObject a_object)
        {
            m_dispatcher = a_object.Dispatcher;
        }

        public void beginInvoke(Delegate a_method, params object[] a_args)
        {
            m_dispatcher.BeginInvoke(a_method, a_args);
        }

        public object invoke(Delegate a_method, params object[] a_args)
        {
            return m_dispatcher.Invoke(a_method, a_args);
        }

        /// <summary>
        /// Runs what is queued on the dispatcher; called on its own thread while no frame runs.
        /// </summary>
        public void pumpInvokes()
        {
            DispatcherFrame frame = new DispatcherFrame();
            m_dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate(object a_frame)
            {
                ((DispatcherFrame)a_frame).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
