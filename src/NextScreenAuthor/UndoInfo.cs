/*
 * Keeps one undo snapshot plus a tag saying what it holds. For ScheduleInfo, SetObject stores a
 * new ArrayList of Clone() results of the given list's items; for ChannelInfo it keeps the given
 * reference. An empty list or a null channel leaves Type as None and returns false.
 */
using System;
using System.Collections;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public class UndoInfo
    {
        public enum ObjectTypes
        {
            ScheduleInfo,
            ChannelInfo,
            None
        }

        private ObjectTypes type;
        private object preservedObject;     // ScheduleInfo, ChannelInfo を格納する

        public UndoInfo()
        {
            type = ObjectTypes.None;
            preservedObject = null;
        }

        // ScheduleInfo の場合は clone した ScheduleInfo の ArrayList が入る
        public bool SetObject(ObjectTypes type, object obj)
        {
            switch (type)
            {
                case ObjectTypes.ScheduleInfo:
                    preservedObject = ProcScheduleInfo(obj);
                    this.type = ObjectTypes.ScheduleInfo;
                    break;
                case ObjectTypes.ChannelInfo:
                    // Kept by reference, so later edits to that channel also change this snapshot.
                    preservedObject = obj;
                    this.type = ObjectTypes.ChannelInfo;
                    break;
                default:
                    this.type = ObjectTypes.None;
                    break;
            }

            if (preservedObject == null)
            {
                this.type = ObjectTypes.None;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects an ArrayList of ScheduleInfo: another type throws InvalidCastException and null
        /// throws NullReferenceException. Returning null for an empty list lets SetObject report
        /// that nothing was kept.
        /// </summary>
        private object ProcScheduleInfo(object obj)
        {
            ArrayList preservedScheduleInfo = new ArrayList();

            // clone した ScheduleInfo の ArrayList を作成
            foreach (ScheduleInfo si in (ArrayList)obj)
            {
                preservedScheduleInfo.Add(si.Clone());
            }

            if (preservedScheduleInfo.Count < 1)
            {
                return null;
            }

            return preservedScheduleInfo;
        }

        public ObjectTypes Type
        {
            get
            {
                return type;
            }
        }

        public object PreservedObject
        {
            get
            {
                return preservedObject;
            }
        }
    }
}
