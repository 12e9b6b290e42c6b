/*
 * Event data made of four public fields that can be changed, starting at zero, false and empty.
 */
namespace Ixtarix.DataTran
{
    using System;

    public class ExecScheduleEventArgs : EventArgs
    {
        public int count = 0;
        public int pos = 0;
        public bool tranData = false;
        public string tipInfo = "";
    }
}
