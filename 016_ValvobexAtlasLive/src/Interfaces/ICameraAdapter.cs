/*
 * A disposable camera contract. Callers connect either with device info and security parameters or
 * with a type id and source, then start and stop grabbing. Results come back through four events.
 * Frame rates and resolutions are offered as arrays, and their get and set methods take an int
 * index. ExecuteCommand exchanges XML elements. Several methods return int codes, and
 * GetErrorMessageFromCode maps an int code to a string.
 */
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Remote;
using Valvobex.Atlas.Live.Security;
using System;
using System.Drawing;
using System.Xml.Linq;

namespace Valvobex.Atlas.Live.Interfaces
{
	public interface ICameraAdapter : IDisposable
	{
		event EventHandler<NonRecoverableErrorEventArgs> NonRecoverableError;

		event EventHandler<ImageReadyEventArgs> ImageReady;

		event EventHandler<DeviceErrorEventArgs> DeviceError;

		event EventHandler<StreamErrorEventArgs> StreamError;

		int Authenticate(CameraDeviceInfo cameraDeviceInfo, string certificatePath, string baseName, string commonName, int timeoutMs);

		bool Connect(CameraDeviceInfo cameraDeviceInfo, SecurityParameters securityParameters);

		bool Connect(string typeId, string source);

		bool IsConnected();

		void Disconnect();

		int IsGrabberReady();

		void StartGrabbing();

		void StopGrabbing();

		bool IsGrabbing();

		int GetNumStreamingErrors();

		float[] GetFrameRates();

		int GetFrameRateIndex();

		void SetFrameRateIndex(int index);

		Size[] Resolutions();

		int GetResolutionIndex();

		void SetResolutionIndex(int index);

		XElement ExecuteCommand(XElement xml);

		bool Heartbeat();

		string GetErrorMessageFromCode(int errorCode);
	}
}
