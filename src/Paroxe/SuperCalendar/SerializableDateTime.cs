/*
 * Lets Unity serialize a DateTime: before serialization the value is written into a serialized
 * string with en-US formatting, and after deserialization that string is parsed back into the
 * DateTime.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Paroxe.SuperCalendar
{
    [Serializable]
    public class SerializableDateTime : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string m_ProxyDate;

        [NonSerialized]
        private DateTime m_DateTime = DateTime.MinValue;

        public SerializableDateTime(DateTime value)
        {
            DateTime = value;
        }

        public DateTime DateTime { get => m_DateTime; set => m_DateTime = value; }

        public void OnAfterDeserialize()
        {
            // Parsing must use the same en-US culture as OnBeforeSerialize, or stored dates may
            // not round-trip.
            m_DateTime = DateTime.Parse(m_ProxyDate, new CultureInfo("en-US"));
        }

        public void OnBeforeSerialize()
        {
            m_ProxyDate = m_DateTime.ToString(new CultureInfo("en-US"));
        }
    }
}
