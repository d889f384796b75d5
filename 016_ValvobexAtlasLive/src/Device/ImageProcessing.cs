/*
 * Reads and writes the camera's VividIR image-processing settings through the remote-control
 * command channel. The enabled flag has its own property, and the full set of filter parameters
 * moves as a string-keyed dictionary of boxed values. The GetVividIR and SetVividIR commands both
 * come from CameraBase.CmdLibrary and are run with ExecuteCommand. The dictionary returned by
 * getVividIRConfig holds every key that setVividIRConfig reads, so a caller can read it, change
 * entries and pass it back.
 */
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Remote;
using System.Collections.Generic;

namespace Valvobex.Atlas.Live.Device
{
    public class ImageProcessing
    {
	    private readonly ThermalCamera camera;
        private readonly RemoteControl remoteControl;

        public ImageProcessing(ThermalCamera camera)
        {
	        this.camera = camera;
            // The RemoteControl reference is taken once here, so if the camera's RemoteControl
            // property is later replaced, this instance keeps using the one it captured.
            this.remoteControl = camera.RemoteControl;
        }

        /// <summary>
        /// Returns true if VividIr feature is enabled
        /// </summary>
        public bool IsVividIREnabled
        {
            get
            {
                // When the camera is not connected no command is sent and false comes back, so
                // false can mean either disabled or offline.
                if (camera.ConnectionStatus != ConnectionStatus.Connected)
                    return false;

                var command = CameraBase.CmdLibrary.GetCommand("GetVividIR");
                var returnCommand = remoteControl.ExecuteCommand(command, true);
                var enabled = false;
                // A reply without an Enabled value throws CommandFailedException instead of
                // reporting false.
                if (returnCommand.GetReturnParameterValue("Enabled", ref enabled) == false)
                    throw new CommandFailedException(returnCommand);
                return enabled;
            }

            // The setter has no connection check and sends SetVividIR with only Enabled filled in,
            // leaving the filter parameters that setVividIRConfig would send unset on the command.
            set
            {
                var command = CameraBase.CmdLibrary.GetCommand("SetVividIR");
                command.SetParameterValue("Enabled", value);
                remoteControl.ExecuteCommand(command, true);
            }
        }

        /// <summary>
        /// Every key read below must be in the dictionary, or the Dictionary indexer throws
        /// KeyNotFoundException before anything is sent. Values go through as the caller's boxed
        /// objects, so their runtime types come from the caller. The reply is not examined, and the
        /// method returns true whenever it gets that far.
        /// </summary>
        public bool setVividIRConfig(Dictionary<string, object> vivid_dict)
        {
            var command = CameraBase.CmdLibrary.GetCommand("SetVividIR");
            command.SetParameterValue("Enabled", vivid_dict["Enabled"]);

            command.SetParameterValue("RowColDenoiseEnabled", vivid_dict["RowColDenoiseEnabled"]);
            command.SetParameterValue("RowColDenoisepsdScaleFactor", vivid_dict["RowColDenoisepsdScaleFactor"]);

            command.SetParameterValue("DenoiseEnabled", vivid_dict["DenoiseEnabled"]);
            command.SetParameterValue("DenoisemaxFrames" , vivid_dict["DenoisemaxFrames"]);
            command.SetParameterValue("DenoisestepSize" , vivid_dict["DenoisestepSize"]);
            command.SetParameterValue("DenoisesigmaLine" , vivid_dict["DenoisesigmaLine"]);
            command.SetParameterValue("DenoiselambdaFactor" , vivid_dict["DenoiselambdaFactor"]);
            command.SetParameterValue("DenoisemenableSBNUC" , vivid_dict["DenoisemenableSBNUC"]);
            command.SetParameterValue("DenoisenucDampingFactor" , vivid_dict["DenoisenucDampingFactor"]);
            command.SetParameterValue("DenoisedoFullSearch" , vivid_dict["DenoisedoFullSearch"]);
            command.SetParameterValue("DenoisesigmaRnd" , vivid_dict["DenoisesigmaRnd"]);
            command.SetParameterValue("DenoisesigmaFpn" , vivid_dict["DenoisesigmaFpn"]);

            command.SetParameterValue("SuperResEnabled" , vivid_dict["SuperResEnabled"]);
            command.SetParameterValue("SuperResmaxFrames" , vivid_dict["SuperResmaxFrames"]);
            command.SetParameterValue("SuperResstepSize" , vivid_dict["SuperResstepSize"]);
            command.SetParameterValue("SuperResuseDebluring" , vivid_dict["SuperResuseDebluring"]);
            command.SetParameterValue("SuperResscaleFactor" , vivid_dict["SuperResscaleFactor"]);
            command.SetParameterValue("SuperRessearchWinSize" , vivid_dict["SuperRessearchWinSize"]);
            command.SetParameterValue("SuperRessearchWinFactor" , vivid_dict["SuperRessearchWinFactor"]);

            command.SetParameterValue("IBPEnabled" , vivid_dict["IBPEnabled"]);
            command.SetParameterValue("IBPscaleFactor" , vivid_dict["IBPscaleFactor"]);
            command.SetParameterValue("IBPnumIterations" , vivid_dict["IBPnumIterations"]);
            command.SetParameterValue("IBPuse5x5Kernel" , vivid_dict["IBPuse5x5Kernel"]);

            command.SetParameterValue("TrilateralscaleFactor" , vivid_dict["TrilateralscaleFactor"]);
            command.SetParameterValue("TrilateraluseIterative" , vivid_dict["TrilateraluseIterative"]);
            command.SetParameterValue("TrilateraluseBilinear" , vivid_dict["TrilateraluseBilinear"]);
            command.SetParameterValue("TrilateralnormalizeImage" , vivid_dict["TrilateralnormalizeImage"]);
            command.SetParameterValue("Trilateralalpha" , vivid_dict["Trilateralalpha"]);
            command.SetParameterValue("Trilateralbeta" , vivid_dict["Trilateralbeta"]);
            command.SetParameterValue("TrilateraldynamicRange" , vivid_dict["TrilateraldynamicRange"]);

            remoteControl.ExecuteCommand(command, true);
            return true;
        }

        /// <summary>
        /// Keys are added in a fixed order with Add, which would throw on a duplicate key. All the
        /// keys here are distinct, and each has a fixed value type.
        /// </summary>
        public Dictionary<string, object> getVividIRConfig()
        {
            var command = CameraBase.CmdLibrary.GetCommand("GetVividIR");
            var returnCommand = remoteControl.ExecuteCommand(command, true);
            returnCommand.GetReturnParametersValues();

            Dictionary<string, object> vivid_config = new Dictionary<string, object>();
            // These three locals are reused for every key of their type. Add stores a boxed copy,
            // so the next read into the same local does not change entries already added.
            var booleanval = false;
            var doubleval = 0.0;
            var intval = 0;
            returnCommand.GetReturnParameterValue("Enabled", ref booleanval);
            vivid_config.Add("Enabled", booleanval);
            returnCommand.GetReturnParameterValue("RowColDenoiseEnabled", ref booleanval);
            vivid_config.Add("RowColDenoiseEnabled", booleanval);
            returnCommand.GetReturnParameterValue("RowColDenoisepsdScaleFactor", ref doubleval);
            vivid_config.Add("RowColDenoisepsdScaleFactor", doubleval);

            returnCommand.GetReturnParameterValue("DenoiseEnabled", ref booleanval);
            vivid_config.Add("DenoiseEnabled", booleanval);
            // The frame counts, step sizes and IBPnumIterations are stored as boxed int, so a
            // caller must unbox them as int; for example (double)dict["DenoisemaxFrames"] throws
            // InvalidCastException.
            returnCommand.GetReturnParameterValue("DenoisemaxFrames", ref intval);
            vivid_config.Add("DenoisemaxFrames", intval);
            returnCommand.GetReturnParameterValue("DenoisestepSize", ref intval);
            vivid_config.Add("DenoisestepSize", intval);
            returnCommand.GetReturnParameterValue("DenoisesigmaLine", ref doubleval);
            vivid_config.Add("DenoisesigmaLine", doubleval);
            returnCommand.GetReturnParameterValue("DenoiselambdaFactor", ref doubleval);
            vivid_config.Add("DenoiselambdaFactor", doubleval);
            returnCommand.GetReturnParameterValue("DenoisemenableSBNUC", ref booleanval);
            vivid_config.Add("DenoisemenableSBNUC", booleanval);
            returnCommand.GetReturnParameterValue("DenoisenucDampingFactor", ref doubleval);
            vivid_config.Add("DenoisenucDampingFactor", doubleval);
            returnCommand.GetReturnParameterValue("DenoisedoFullSearch", ref booleanval);
            vivid_config.Add("DenoisedoFullSearch", booleanval);
            returnCommand.GetReturnParameterValue("DenoisesigmaRnd", ref doubleval);
            vivid_config.Add("DenoisesigmaRnd", doubleval);
            returnCommand.GetReturnParameterValue("DenoisesigmaFpn", ref doubleval);
            vivid_config.Add("DenoisesigmaFpn", doubleval);

            returnCommand.GetReturnParameterValue("SuperResEnabled", ref booleanval);
            vivid_config.Add("SuperResEnabled", booleanval);
            returnCommand.GetReturnParameterValue("SuperResmaxFrames", ref intval);
            vivid_config.Add("SuperResmaxFrames", intval);
            returnCommand.GetReturnParameterValue("SuperResstepSize", ref intval);
            vivid_config.Add("SuperResstepSize", intval);
            returnCommand.GetReturnParameterValue("SuperResuseDebluring", ref booleanval);
            vivid_config.Add("SuperResuseDebluring", booleanval);
            returnCommand.GetReturnParameterValue("SuperResscaleFactor", ref doubleval);
            vivid_config.Add("SuperResscaleFactor", doubleval);
            // SuperRessearchWinSize is read and stored as a double, not an int, so callers must
            // unbox it as double.
            returnCommand.GetReturnParameterValue("SuperRessearchWinSize", ref doubleval);
            vivid_config.Add("SuperRessearchWinSize", doubleval);
            returnCommand.GetReturnParameterValue("SuperRessearchWinFactor", ref doubleval);
            vivid_config.Add("SuperRessearchWinFactor", doubleval);

            returnCommand.GetReturnParameterValue("IBPEnabled", ref booleanval);
            vivid_config.Add("IBPEnabled", booleanval);
            returnCommand.GetReturnParameterValue("IBPscaleFactor", ref doubleval);
            vivid_config.Add("IBPscaleFactor", doubleval);
            returnCommand.GetReturnParameterValue("IBPnumIterations", ref intval);
            vivid_config.Add("IBPnumIterations", intval);
            returnCommand.GetReturnParameterValue("IBPuse5x5Kernel", ref booleanval);
            vivid_config.Add("IBPuse5x5Kernel", booleanval);

            returnCommand.GetReturnParameterValue("TrilateralEnabled", ref booleanval);
            vivid_config.Add("TrilateralEnabled", booleanval);
            returnCommand.GetReturnParameterValue("TrilateralscaleFactor", ref doubleval);
            vivid_config.Add("TrilateralscaleFactor", doubleval);
            returnCommand.GetReturnParameterValue("TrilateraluseIterative", ref booleanval);
            vivid_config.Add("TrilateraluseIterative", booleanval);
            returnCommand.GetReturnParameterValue("TrilateraluseBilinear", ref booleanval);
            vivid_config.Add("TrilateraluseBilinear", booleanval);
            returnCommand.GetReturnParameterValue("TrilateralnormalizeImage", ref booleanval);
            vivid_config.Add("TrilateralnormalizeImage", booleanval);
            returnCommand.GetReturnParameterValue("Trilateralalpha", ref doubleval);
            vivid_config.Add("Trilateralalpha", doubleval);
            returnCommand.GetReturnParameterValue("Trilateralbeta", ref doubleval);
            vivid_config.Add("Trilateralbeta", doubleval);
            returnCommand.GetReturnParameterValue("TrilateraldynamicRange", ref doubleval);
            vivid_config.Add("TrilateraldynamicRange", doubleval);

            // Every key that setVividIRConfig looks up is present here, with the types shown
            // above.
            return vivid_config;
        }
    }
}
