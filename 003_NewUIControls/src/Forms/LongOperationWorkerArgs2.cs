/*
 * Read-only holder that pairs an untyped argument object with the LongOperationWorker2 that
 * created it. Both values are fixed at construction.
 */
namespace NewUIControls.Forms
{
    public class LongOperationWorkerArgs2
    {
        private readonly object _arguments;
        private readonly LongOperationWorker2 _owner;

        public LongOperationWorkerArgs2(object arguments, LongOperationWorker2 owner)
        {
            _arguments = arguments;
            _owner = owner;
        }

        public object Arguments
        {
            get { return _arguments; }
        }

        public LongOperationWorker2 Owner
        {
            get { return _owner; }
        }
    }
}
