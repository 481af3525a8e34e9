/*
 * Builds a routed frame with a three-byte header: the destination route, the sender route (always
 * the smartphone) and the payload length, followed by the payload bytes.
 */
using System;
using Selrinor.Clients.Core.Helpers;

namespace Selrinor.Clients.Core.Models
{
    public class BleMessage
    {
        private readonly byte _routeTo;
        private readonly byte _routeFrom;
        private readonly byte _length;
        public readonly byte[] _payload;


        public BleMessage(byte routeTo, byte messageTag, byte[] payload)
        {
            _routeTo = routeTo;
            _routeFrom = Constants.Routes.SMARTPHONE;
            _length = (byte)payload.Length;
            _payload = payload;
        }

        public byte[] GetData()
        {
            // A 4-byte payload gives a 7-byte frame, with the payload starting at index 3.
            var data = new byte[_payload.Length + 3];
            data[0] = _routeTo;
            data[1] = _routeFrom;
            data[2] = _length;

            _payload.CopyTo(data, 3);
            return data;
        }
    }
}
