/*
 * DoEvents runs a nested dispatcher loop on the calling thread until a callback queued at
 * ApplicationIdle priority clears the frame's Continue flag. Work queued at higher priority, such
 * as input and rendering, is therefore processed before it returns.
 */
using System.Threading;
using System.Windows.Threading;

namespace Cysavan.Wpf.Grid.Benchmark.Utils
{
    static class Helper
    {
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(
                                    DispatcherPriority.ApplicationIdle,
                                    new SendOrPostCallback(
                                        delegate(object arg)
                                        {
                                            DispatcherFrame f = arg as DispatcherFrame;
                                            if(f!=null)
                                            {
                                                f.Continue = false;
                                            }
                                        }
                                    ),
                                    frame );
            Dispatcher.PushFrame(frame);
        }
    }
}
