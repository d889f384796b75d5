/*
 * Fetches GPS and compass readings from a connected camera through the shared RemoteControl, each
 * with one ExecuteCommand call that waits for the reply. A disconnected camera or an error reply
 * raises InvalidOperationException. A reply lacking any expected parameter yields null rather than
 * a partly filled object, so callers must handle both the exception and null.
 */
using System;
using Valvobex.Atlas.Image;
using static Valvobex.Atlas.Live.Device.CameraBase;
using Valvobex.Atlas.Live.DeviceProtocols.Common;

namespace Valvobex.Atlas.Live.Remote
{
    public class RemoteCameraGeoLocation
    {
        private readonly RemoteControl _remoteControl;

        internal RemoteCameraGeoLocation(RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
        }

        public GPSInfo GetGpsInfo()
        {

            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");
            var devCmd = CmdLibrary.GetCommand("GetGpsInfo");
            var ret = _remoteControl.ExecuteCommand(devCmd, true);

            // Any error reply is reported as GPS not supported, whatever the device's actual
            // reason.
            if (ret.IsError)
                throw new InvalidOperationException("GPS not supported");

            bool isValid = false;
            double altitude = 0;
            double dop = 0;
            int altitudeRef = 0;
            // The string fields start empty but are only used once the reply has filled them,
            // since a missing parameter returns null first.
            string latitudeRef = string.Empty;
            double latitude = 0;
            double longitude = 0;
            string longitudeRef = string.Empty;
            string mapDatum = string.Empty;
            string satellites = string.Empty;
            int timestamp = 0;

            // Each of the eleven parameters is required, and the first one missing returns null;
            // the read order only decides which check stops first.
            if (!ret.GetReturnParameterValue("IsValid", ref isValid))
                return null;
            if (!ret.GetReturnParameterValue("Altitude", ref altitude))
                return null;
            if (!ret.GetReturnParameterValue("DOP", ref dop))
                return null;
            if (!ret.GetReturnParameterValue("Longitude", ref longitude))
                return null;
            if (!ret.GetReturnParameterValue("AltitudeRef", ref altitudeRef))
                return null;
            if (!ret.GetReturnParameterValue("LatitudeRef", ref latitudeRef))
                return null;
            if (!ret.GetReturnParameterValue("Latitude", ref latitude))
                return null;
            if (!ret.GetReturnParameterValue("LongitudeRef", ref longitudeRef))
                return null;
            if (!ret.GetReturnParameterValue("MapDatum", ref mapDatum))
                return null;
            if (!ret.GetReturnParameterValue("Satellites", ref satellites))
                return null;
            if (!ret.GetReturnParameterValue("TimeStamp", ref timestamp))
                return null;

            // Values are copied field by field, with the parameter TimeStamp going to Timestamp
            // and DOP going to Dop.
            var gpsInfo = new GPSInfo
            {
                IsValid = isValid,
                Altitude = altitude,
                Longitude = longitude,
                AltitudeRef = altitudeRef,
                LatitudeRef = latitudeRef,
                Latitude = latitude,
                LongitudeRef = longitudeRef,
                MapDatum = mapDatum,
                Satellites = satellites,
                Timestamp = timestamp,
                Dop = dop
            };
            return gpsInfo;
        }

        public CompassInfo GetCompassInfo()
        {
            if (!_remoteControl.Camera.IsConnected)
                throw new InvalidOperationException("Not connected");

            var devCmd = CmdLibrary.GetCommand("GetCompassInfo");
            var ret = _remoteControl.ExecuteCommand(devCmd, true);
            // As with GPS, an error reply is reported as the compass being unsupported.
            if (ret.IsError)
                throw new InvalidOperationException("Compass not supported");
            int degrees = 0;
            int roll = 0;
            int pitch = 0;

            // Degrees, roll and pitch are integers, the heading is read from the parameter named
            // Degress, and any missing value returns null.
            if (!ret.GetReturnParameterValue("Degress", ref degrees))
                return null;
            if (!ret.GetReturnParameterValue("Roll", ref roll))
                return null;
            if (!ret.GetReturnParameterValue("Pitch", ref pitch))
                return null;

            var compassInfo = new CompassInfo
            {
                Degrees = degrees,
                Pitch = pitch,
                Roll = roll
            };
            return compassInfo;
        }
    }
}
