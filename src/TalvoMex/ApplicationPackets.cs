using System.Linq;
using System.Text;
using System.Windows;
using QuadeTo;
using SELTETIA;
using static TalvoMex.CIEComms;
using static System.String;
using static TalvoMex.GetDevicesVersion;
namespace TalvoMex
{
   // By creating specific packets for different situations, the comms code can react specifically to those packets,
   // but in a generic way... i.e. it does not need to know the details of the packet itself.
   // We are defining these functions here so we can localise the specific packet details into one location...
   // the programmer of TalvoMex.
   // By this means, the application developer just needs to know these functions... to get the job done.
   // ReSharper disable once UnusedMember.Global

   // we can define which packets can process what responses using the HandlesResponse attribute

   public class USBloggingEndofdataPacket : Packet
   {
      /// <summary>
      /// Ends USB logging with two operating codes and no job. Any reply finishes the packet with a
      /// null result, and its content is not inspected.
      /// </summary>
      public USBloggingEndofdataPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.USBLOGGING;
         var job = (MessageElement<OperatingCodes>) OperatingCodes.ENDOFDATA;
         // define the job and response callback
         OnResponse += USBloggingEndofdataPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op + (ByteString) job;
         Payload.Add(pre);

         TheOp = op;
      }

      private void USBloggingEndofdataPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }
   }
   /// <inheritdoc />
   public class DeleteEventlogPacket : Packet
   {
      /// <summary>
      /// Asks for the event log to be deleted. Any reply, of whatever type, ends the packet with
      /// null.
      /// </summary>
      public DeleteEventlogPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.DELETE;
         var job = (MessageElement<VariableCodes>) VariableCodes.EVENTLOG;
         // define the job and response callback
         OnResponse += DeleteEventlogPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op + (ByteString) job;
         Payload.Add(pre);

         TheOp = op;
         TheJob = job;
      }

      private void DeleteEventlogPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }

   }

   /// <inheritdoc />
   public class PingPacket : Packet
   {
      /// <summary>
      /// Sends the single PING code. The reply content is ignored, so the arrival of a response is
      /// the only result.
      /// </summary>
      public PingPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.PING;
         // define the job and response callback
         OnResponse += PingPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op;
         Payload.Add(pre);

         TheOp = op;
      }

      private void PingPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }

   }

   // ReSharper restore UnusedMember.Global

   /// <inheritdoc />
   public class RemoteViewerPacket : Packet
   {
      /// <summary>
      /// Sends the single REMOTEVIEWER code. The reply content is ignored and the packet ends with
      /// null.
      /// </summary>
      public RemoteViewerPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.REMOTEVIEWER;
         // define the job and response callback
         OnResponse += RemoteViewerPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op;
         Payload.Add(pre);

         TheOp = op;
      }

      private void RemoteViewerPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }

   }





   /// <inheritdoc />
   //------------------------------------------------------------------------------
   /// <summary>
   /// This class defines a packet used to emulate presing of a button on the front panel
   /// The response will be a simple ack to show it has been processed.
   /// </summary>
   public class PanelButtonPress
   {
      private readonly ICommsStream _TheComms;
      public PanelButtonPress(ICommsStream TheComms, ButtonTypeCodes press_button)
      {
         // A null stream throws before the packet is built. The caller gets no result, since the
         // handler discards whatever comes back.
         _TheComms = TheComms ?? throw new TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);
         var packet = new ButtonPressPacket(press_button);
         packet.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
         packet.SetEvent(EventHandler);
         _TheComms.SendPacket(packet);
      }
      // ReSharper disable once UnusedParameter.Local
      private void EventHandler(object ReturnedData)
      {
         // we don't actually get anything back from this
      }
   }

   /// <summary>
   /// Button press Packet class for complex data packet announce.
   /// </summary>
   public class ButtonPressPacket : Packet
   {
      public ButtonPressPacket(ButtonTypeCodes button)
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         // This is the only packet in this file marked Ackable. Its handler ignores the reply
         // content.
         Ackable = true;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.BUTTONPRESS;
         // The button code is cast through uint into a standard-width element that follows the op.
         var package = (MessageElementStandard<ButtonTypeCodes>)(uint)button;
         OnResponse += ButtonPressPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op + (ByteString) package;
         Payload.Add(pre);

         TheOp = op;
      }

      private void ButtonPressPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }
   }

   /// <inheritdoc />
   /// <summary>
   /// This class defines a getter which is used to achieve a specific outcome.
   /// </summary>
   public class GetLCDDisplay
   {
      public UserInterfaceView Requester;
      public GetLCDDisplay(UserInterfaceView _Requester, ICommsStream TheComms)
      {
         Requester = _Requester;
         var thiscomms = TheComms;
         var packet = new GetLCDDisplayPacket();
         packet.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
         // all we have to do is register our function to accept the result
         packet.SetEvent(EventHandler);
         thiscomms.SendPacket(packet);
      }
      /// <summary>
      /// This is a generic function which we use to get the result from the packet-response.
      /// We don't perform any analysis of this response ourselves, otherwise we would
      /// be generalising protocol knowledge, which should not be known here,
      /// </summary>
      private void EventHandler(object ReturnedData)
      {
         // Null arrives for an ack/discard or an undecoded reply, and the requester is then not
         // called at all. Any non-null result is cast to byte[].
         if(ReturnedData != null && Requester != null)
         {
            Requester.ReceiveLCDData((byte[])ReturnedData);
         }
      }
   }

   /// <inheritdoc />
   /// <summary>
   /// This is a decorator based packet handler for the response of a GetLCDDisplayPacket
   /// This is a custom packet processor, which can be used standalone
   ///  because the decorator attribute defines the op code and object varient
   /// </summary>
   [HandlesResponse(OperatingCodes.RETURN, VariableCodes.LCDDISPLAY)]
   [HandlesResponse(OperatingCodes.SET, VariableCodes.LCDDISPLAY)]
   // we don't actually need an OnResponse function, because of the HandlesResponse attribute
   public class GetLCDDisplayPacket : Packet
   {
      public GetLCDDisplayPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         Waitable = true;
         // Class that handles responses to OP code RETURN and Subject LCDDISPLAY
         var op = (MessageElement<OperatingCodes>) OperatingCodes.GET;
         var job = (MessageElement<VariableCodes>) VariableCodes.LCDDISPLAY;
         OnResponse += GetLCDDisplayPacket_OnResponse; // NOTE this is technically redundant (it is done by the decorator above too)

         // NEW definition method
         var pre = (ByteString) op + (ByteString) job;
         Payload.Add(pre);

         TheOp = op;
         TheJob = job;
      }

      /// <summary>
      /// Only a RETURN/LCDDISPLAY reply is decoded, and its remaining bytes are passed on raw. A
      /// SET reply, which the attribute also routes here, ends with null.
      /// </summary>
      private void GetLCDDisplayPacket_OnResponse(Packet TheResponse)
      {

         if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
         {
            TriggerEvent(null);
            Acked = true;
            Finished = true;
            return;
         }

         // Do more process after we know the defined return message has been received

         // the return that we expect is the job (will be returning on that question)

      var theresponse = TheResponse.Payload.GetCommand().ToList();
      // bitshiftcount is a byte offset into the command list, advanced by each element's Width.
      var bitshiftcount = 0;
      var res = (MessageElement<OperatingCodes>) theresponse.Skip(bitshiftcount).ToArray();
         bitshiftcount = bitshiftcount + res.Width;
         if (res == OperatingCodes.RETURN)
         {
         var msg = (MessageElement<VariableCodes>) theresponse.Skip(bitshiftcount).ToArray();
            bitshiftcount = bitshiftcount + msg.Width;
            if (msg == VariableCodes.LCDDISPLAY)
            {
               // Everything after the two codes is display data. An empty remainder gives a
               // zero-length array, not null.
               var lengthRemaining = theresponse.Count - bitshiftcount;
               var result = new byte[lengthRemaining];

               for (var f = 0; f < lengthRemaining; f++)
               {
                  result[f] = theresponse[f + bitshiftcount];
               }

            // at this stage we know the result is valid but we don't actually want to deseriaise it
            // the objects need to be serialised as they are also sent to a log file as a simple memory stream

            TriggerEvent(result);
            Acked = true;
            // we're now done with this packet..
            Finished = true;
      }
   }
   // once we have ascertained that we have ack'ed, serial'ed and sent, but couldn't find the real response.
   // we trigger a null response (meaning we got everything back good, but we just couldn't find the real response - the response info was not logged)
   // this is thefault of the programmer, not the protocol.
   if (!Finished)
   {
      TriggerEvent(null);
      Finished = true;
   }
      }
   }

   //------------------------------------------------------------------------------
   /// <inheritdoc />
   //------------------------------------------------------------------------------
   /// <summary>
   /// This class defines a getter which is used to achieve a specific outcome.
   /// </summary>
   public class GetPanelInformation
   {
      private readonly ICommsStream _TheComms;
      private bool _IsDataValid;
      
      public event VersionDataReady IsVersionAvailable;

      public GetPanelInformation(ICommsStream TheComms, string SCTVersion)
      {
         _TheComms = TheComms; // we don't do an exception test here... it will be done when the packet is sent..
         // get the SCT version
         var split =  SCTVersion.Split(new[] { '.', ' ' });
         uint versionmajor = 0;
         uint versionminor = 0;
         uint hotfix = 0;
         uint buildnumber = 0;
         if (split.Count() >= 4)
         {
            uint.TryParse(split[0], out versionmajor);
            uint.TryParse(split[1], out versionminor);
            uint.TryParse(split[2], out hotfix);
            uint.TryParse(split[3], out buildnumber);
         }
         var packet = new GetPanelInformationPacket(versionmajor, versionminor, hotfix, buildnumber);
         packet.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
         // all we have to do is register our function to accept the result
         packet.SetEvent(VerEventHandler);
         _TheComms.SendPacket(packet);
      }
      /// <summary>
      /// This is a generic function which we use to get the result from the packet-response.
      /// We don't perform any analysis of this response ourselves, otherwise we would
      /// be generalising protocol knowledge, which should not be known here,
      /// </summary>
      private void VerEventHandler(object ReturnedData)
      {
         CaldaTia.VersionValues response = null;
         var theNewVersion = ReturnedData as CaldaTia.VersionValues;
         if (theNewVersion != null)
         {// we got a good result back
            response = theNewVersion;
            _IsDataValid = true;
         }
         // Listeners get (false, null) for an ack/discard reply or a reply that could not be
         // decoded, and (true, values) only when VersionValues came back.
         IsVersionAvailable?.Invoke(_IsDataValid, response);
      }
   }

   /// <inheritdoc />
   /// <summary>
   /// This is a decorator based packet handler for the response of a GetPanelInformationPacket
   /// This is a custom packet processor, which can be used standalone
   ///  because the decorator attribute defines the op code and object varient
   /// </summary>
   [HandlesResponse(OperatingCodes.RETURN, VariableCodes.PANELINFORMATION)]
   [HandlesResponse(OperatingCodes.GET, VariableCodes.PANELINFORMATION)]
   // we don't actually need an OnResponse function, because of the HandlesResponse attribute
   public class GetPanelInformationPacket : Packet
   {
      /// <summary>
      /// Sends GET and PANELINFORMATION followed by this tool's own version as four fields in
      /// major, minor, hotfix, build order. The decoder expects RETURN back.
      /// </summary>
      public GetPanelInformationPacket(uint SCTversionmajor, uint SCTversionminor, uint SCThotfix, uint SCTbuildnumber)
      {
         // these are the versions the SERVICE Config Tool will display for version matching and software update prompts
         var versionmajor = (MessageElementStandard<VersionMajor>) SCTversionmajor;
         var versionminor = (MessageElementStandard<VersionMinor>) SCTversionminor;
         var hotFix = (MessageElementStandard<VersionHotFix>) SCThotfix;
         var buildNumber = (MessageElementStandard<VersionBuildNumber>) SCTbuildnumber;

         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.GET;
         var job = (MessageElement<VariableCodes>) VariableCodes.PANELINFORMATION;
         OnResponse += GetPanelInformationPacket_OnResponse; // NOTE this is technically redundant (it is done by the decorator above too)

         // NEW definition method
         var pre = (ByteString) op + (ByteString) job + (ByteString) versionmajor + (ByteString) versionminor + (ByteString) hotFix + (ByteString) buildNumber;
         Payload.Add(pre);

         TheOp = op;
         TheJob = job;
      }

      /// <summary>
      /// Decodes a RETURN/PANELINFORMATION reply into VersionValues. Each field after the name is
      /// UTF-8 text of the element's fixed width. The zero-initialised locals below supply Width
      /// before any byte is read, and they keep the value 0 if the reply ends early. Trailing
      /// fields are optional: each is read only if the remaining bytes cover its width.
      /// </summary>
      private void GetPanelInformationPacket_OnResponse(Packet TheResponse)
      {
         // being the lowest value, we can default initialise the value here too to the smallest single element lenght
         MessageElementStandard<DeviceIdent> ident = 0;
         MessageElementStandard<PanelType> panelType = 0;
         MessageElementStandard<PanelBrand> panelBrand = 0;
         MessageElementStandard<PanelCompatibility> compatibility = 0;
         MessageElementStandard<VersionMajor> hwVersionmajor = 0;
         MessageElementStandard<VersionMinor> hwVersionminor = 0;
         MessageElementStandard<VersionHotFix> hwhotFix = 0;
         MessageElementStandard<VersionBuildNumber> hwbuildNumber = 0;
         MessageElementStandard<VersionMajor> swVersionmajor = 0;
         MessageElementStandard<VersionMinor> swVersionminor = 0;
         MessageElementStandard<VersionMajor> protocolVersionmajor = 0;
         MessageElementStandard<VersionMinor> protocolVersionminor = 0;


         // An ack/discard reply raises false rather than null, so a listener can tell it from a
         // reply that could not be decoded.
         if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
         {
            TriggerEvent(false);
            Acked = true;
            Finished = true;
            return;
         }

      var theresponse = TheResponse.Payload.GetCommand().ToList();
      var bitshiftcount = 0;
      var res = (MessageElement<OperatingCodes>) theresponse.Skip(bitshiftcount).ToArray();
         bitshiftcount = bitshiftcount + res.Width;
         if (res == OperatingCodes.RETURN)
         {
         var msg = (MessageElement<VariableCodes>) theresponse.Skip(bitshiftcount).ToArray();
            bitshiftcount = bitshiftcount + msg.Width;
            if (msg == VariableCodes.PANELINFORMATION)
            {
               // need a panel headers constructor..
               var newheaders = new CaldaTia.VersionValues();
               // The panel name is a fixed 40-byte, space-padded field. GetRange throws if fewer
               // than 40 bytes follow the two codes, so the reply must carry at least the whole
               // name.
               var count = 40;
               newheaders.PanelName = Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, count).ToArray()).TrimEnd(' ');
               bitshiftcount += count;
               // this value should contain a unique ident for the panel String(uint)
               newheaders.PanelIdent = Encoding.UTF8.GetString(theresponse.Skip(bitshiftcount).Take(ident.Width).ToArray()); // ident is a string is represents
               // The ident width comes from the zero-initialised element. Skip/Take returns fewer
               // bytes instead of throwing when the reply is short.
               bitshiftcount += ident.Width;
               // next is the hardware type
               if (theresponse.Count >= bitshiftcount + panelType.Width) // make sure there is enough data!
               {
                  panelType = (MessageElementStandard<PanelType>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, panelType.Width).ToArray());
                  bitshiftcount += panelType.Width;
               }
               if (theresponse.Count >= bitshiftcount + panelBrand.Width)
               {
                  panelBrand = (MessageElementStandard<PanelBrand>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, panelBrand.Width).ToArray());
                  bitshiftcount += panelBrand.Width;
               }
               // then compatibility
               if (theresponse.Count >= bitshiftcount + compatibility.Width)
               {
                  compatibility = (MessageElementStandard<PanelCompatibility>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, compatibility.Width).ToArray());
                  bitshiftcount += compatibility.Width;
               }
               if (theresponse.Count >= bitshiftcount + hwVersionmajor.Width)
               {
                  hwVersionmajor = (MessageElementStandard<VersionMajor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, hwVersionmajor.Width).ToArray());
                  bitshiftcount += hwVersionmajor.Width; // hwVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + hwVersionminor.Width)
               {
                  hwVersionminor = (MessageElementStandard<VersionMinor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, hwVersionminor.Width).ToArray());
                  bitshiftcount += hwVersionminor.Width; // hwVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + hwhotFix.Width)
               {
                  hwhotFix = (MessageElementStandard<VersionHotFix>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, hwhotFix.Width).ToArray());
                  bitshiftcount += hwhotFix.Width; // hwVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + hwbuildNumber.Width)
               {
                  hwbuildNumber = (MessageElementStandard<VersionBuildNumber>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, hwbuildNumber.Width).ToArray());
                  bitshiftcount += hwbuildNumber.Width; // hwVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + swVersionmajor.Width)
               {
                  swVersionmajor = (MessageElementStandard<VersionMajor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, swVersionmajor.Width).ToArray());
                  bitshiftcount += swVersionmajor.Width; // swVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + swVersionminor.Width)
               {
                  swVersionminor = (MessageElementStandard<VersionMinor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, swVersionminor.Width).ToArray());
                  bitshiftcount += swVersionminor.Width; // swVersionmajor
               }
               if (theresponse.Count >= bitshiftcount + protocolVersionmajor.Width)
               {
                  protocolVersionmajor = (MessageElementStandard<VersionMajor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, protocolVersionmajor.Width).ToArray());
                  bitshiftcount += protocolVersionmajor.Width; // protocolversionmajor
               }
               if (theresponse.Count >= bitshiftcount + protocolVersionminor.Width)
               {
                  // The offset is not advanced after the last field because nothing after it is
                  // read.
                  protocolVersionminor = (MessageElementStandard<VersionMinor>) Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, protocolVersionminor.Width).ToArray());
                  // we don't really need to check and count anymore
               }


               int div;
               // Each text field is parsed as an integer and cast to its settings enum. A number
               // with no matching member is still cast. Unparseable text leaves the property as it
               // was.
               if (int.TryParse(panelType.ToString(), out div))
               {
                  newheaders.PanelType = (CaldaTia.PanelTypeSettings) div;
               }
               int divisionvalue;
               if (int.TryParse(panelBrand.ToString(), out divisionvalue))
               {
                  newheaders.PanelBrand = (CaldaTia.PanelBrandSettings) divisionvalue;
               }
               int compatibility_value;
               if (int.TryParse(compatibility.ToString(), out compatibility_value))
               {
                  newheaders.Compatibility = (CaldaTia.PanelCompatibilitySettings) compatibility_value;
               }
               // assign these versionvalues from serialised uint numbers..

               // the serialisation code doesn't yet support anything greater than a uint
               // it is not possible to convert a string to a uint.
               uint.TryParse(hwVersionmajor.ToString(), out newheaders.VersionMajor); // panelVersionmajor;
               // Each uint.TryParse writes 0 on failure, so a missing or non-numeric version field
               // becomes 0 in the result.
               uint.TryParse(hwVersionminor.ToString(), out newheaders.VersionMinor); // panelVersionmajor;
               uint.TryParse(hwhotFix.ToString(), out newheaders.VersionHotFix); // panelVersionmajor;
               uint.TryParse(hwbuildNumber.ToString(), out newheaders.VersionBuildNumber); // panelVersionmajor;
               // The software version goes to the IntSPT fields and the protocol version to the
               // ExtSPT fields.
               uint.TryParse(swVersionmajor.ToString(), out newheaders.IntSPTVersionMajor); // panelVersionmajor;
               uint.TryParse(swVersionminor.ToString(), out newheaders.IntSPTVersionMinor); // panelVersionmajor;                                  
               uint.TryParse(protocolVersionmajor.ToString(), out newheaders.ExtSPTVersionMajor); // panelVersionmajor;
               uint.TryParse(protocolVersionminor.ToString(), out newheaders.ExtSPTVersionMinor); // panelVersionmajor;                                 
               TriggerEvent(newheaders);
               Acked = true;
               Finished = true;
            }
         }
         // once we have ascertained that we have ack'ed, serial'ed and sent, but couldn't find the real response.
         // we trigger a null response (meaning we got everything back good, but we just couldn't find the real response - the response info was not logged)
         // this is thefault of the programmer, not the protocol.
         if (!Finished)
         {
            // Reached for any reply that is not RETURN/PANELINFORMATION, including the GET op that
            // the attribute also routes here. The listener then gets null.
            TriggerEvent(null);
            Finished = true;
         }
      }
   }

   /// <seealso cref="TalvoMex.CIEComms" />
   public class GetDevicesVersion : CIEComms
   {
      public delegate void CompletionDelegate();

      public event CompletionDelegate OnComplete;

      private DomainCodes DomainType = DomainCodes.INVALID;
      private readonly ICommsStream _TheComms;
      private readonly System.Collections.ObjectModel.Collection<CaldaTia.TELLERABasicDevice> _SelectedDevices;
      private CaldaTia.TELLERABasicDevice TheDevice;
      private int CurrentIndex;
      private readonly IProgress _ProgressBar;
      /// <exception cref="TELLERAError">SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM</exception>
      public GetDevicesVersion(ICommsStream TheComms, System.Collections.ObjectModel.Collection<CaldaTia.TELLERABasicDevice> SelectedDevices, IProgress ProgressBar = null)
      {
         // A missing comms stream fails at construction, before any device is read.
         _TheComms = TheComms ?? throw new TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);
         _SelectedDevices = SelectedDevices;
         _ProgressBar = ProgressBar;

         // With an empty collection no packet is sent, so the port is not closed and OnComplete is
         // not raised.
         if (_SelectedDevices.Count > 0)
         {
            // The first device's domain is chosen from its type, with range extender and CIE
            // tested before the fire/info split.
            TheDevice = _SelectedDevices[this.CurrentIndex++];
            if (TheDevice != null)
            {
               if (TheDevice is CaldaTia.RangeExtender)
               {
                  DomainType = DomainCodes.RANGE_EXTENDER; // the range extender
               }
               else if (TheDevice is CaldaTia.CIE)
               {
                  DomainType = DomainCodes.CIE;
               }
               else if (TheDevice.FireInfoType.Value == CaldaTia.FireInfoType.Fire)
               {
                  DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
               }
               else
               {
                  DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
               }
               var packet = new GetDeviceVersionIndividualPacket(DomainType, TheDevice.GetAddress());
               packet.SetEvent(EventHandler);
               _TheComms.SendPacket(packet);
            }
            else
            {
               EventHandler(null);
            }
         }
      }

      private void EventHandler(object ReturnedData)
      {
         if (ReturnedData != null)
         {
            // An ack/discard reply arrives as the boolean false and an unmatched reply as null.
            // Neither is a DeviceVersionValues, so both skip the copy and the progress count.
            var _returnedData = ReturnedData as CaldaTia.DeviceVersionValues;
            if (_returnedData != null)
            {
               // check the data is what we are expecting
               if (_returnedData.TheDomain == DomainType && _returnedData.TheAddress == TheDevice.GetAddress())
               {
                  TheDevice.DeviceVersion.VersionMajor = _returnedData.VersionMajor;
                  TheDevice.DeviceVersion.VersionMinor = _returnedData.VersionMinor;
                  TheDevice.DeviceVersion.VersionHotFix = _returnedData.VersionHotFix;
                  TheDevice.DeviceVersion.VersionBuildNumber = _returnedData.VersionBuildNumber;
               }

               // increment our progress bar counter so we know how far we have processed in sending data requests
               if (_ProgressBar != null)
               {
                  _ProgressBar.PacketCountSoFar++;
               }
            }
         }
         // Devices are requested one at a time. Each reply, whether decoded, null or unmatched,
         // lands here and sends the request for the next entry, so the chain advances only when
         // the previous packet raises its event. Once the list is exhausted the port is closed and
         // OnComplete is raised.
         if (this.CurrentIndex < _SelectedDevices.Count)
         {
            // CurrentIndex is post-incremented, so it always names the next device to ask for,
            // while TheDevice stays the one whose reply the next call will check.
            TheDevice = _SelectedDevices[CurrentIndex++];
            if (TheDevice != null)
            {
               DomainType = DeviceDomain(TheDevice);
               var packet = new GetDeviceVersionIndividualPacket(DomainType, TheDevice.GetAddress());
               packet.SetEvent(EventHandler);
               _TheComms.SendPacket(packet);
            }
            else
            {
               // A null entry gets no request. The handler calls itself to step past it, so a run
               // of null entries recurses once per entry.
               EventHandler(null);
            }
         }
         else
         {
            _TheComms.CloseCommsPort();
            OnComplete?.Invoke();
         }
      }
   }

   /// <inheritdoc />
   [HandlesResponse(OperatingCodes.RETURNLONG, ExtendedVariableCodes.DEVICE_VERSION)]
   [HandlesResponse(OperatingCodes.GETLONG, ExtendedVariableCodes.DEVICE_VERSION)]
   public class GetDeviceVersionIndividualPacket : Packet
   {
      private readonly DomainCodes SentDomain;
      private readonly uint SentAddress;


      public GetDeviceVersionIndividualPacket(MessageElement<DomainCodes> domain, MessageElementStandard<AddressType> address)
      {
         // Kept so a reply can be matched to this request.
         SentDomain = domain;
         SentAddress = address;
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>)OperatingCodes.GETLONG;
         var job = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.DEVICE_VERSION;
         var all = (MessageElement<OperatingCodes>)OperatingCodes.INDIVIDUAL;
         // define the job and response callback
         OnResponse += GetDeviceVersionIndividualPacket_OnResponse; // NOTE this is technically redundant (it is done by the decorator above too)

         // Request order is GETLONG, DEVICE_VERSION, INDIVIDUAL, address, domain. The reply
         // carries address then domain in the same order, and both are checked against the values
         // sent.
         var pre = (ByteString) op + (ByteString) job + (ByteString) all + (ByteString) address + (ByteString) domain;
         Payload.Add(pre);

         TheOp = op;
         // The job is an extended code, so it is stored in TheExtJob rather than TheJob.
         TheExtJob = job;
      }

      /// <summary>
      /// Decodes a RETURNLONG/DEVICE_VERSION reply. As with panel information, the zero-initialised
      /// elements give each field's width, and a field is read only if enough bytes remain;
      /// otherwise it stays 0.
      /// </summary>
      private void GetDeviceVersionIndividualPacket_OnResponse(Packet TheResponse)
      {
         // being the lowest value, we can default initialise the value here too to the smallest single element lenght
         MessageElementStandard<VersionMajor> versionmajor = 0;
         MessageElementStandard<VersionMinor> versionminor = 0;
         MessageElementStandard<VersionHotFix> hotFix = 0;
         MessageElementStandard<VersionBuildNumber> buildNumber = 0;


         if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
         {
            TriggerEvent(false);
            Acked = true;
            Finished = true;
            return;
         }

         var theresponse = TheResponse.Payload.GetCommand().ToList();
         var bitshiftcount = 0;
         var res = (MessageElement<OperatingCodes>)theresponse.Skip(bitshiftcount).ToArray();
         bitshiftcount = bitshiftcount + res.Width;
         if (res == OperatingCodes.RETURNLONG)
         {
            var msg = (MessageElement<ExtendedVariableCodes>)theresponse.Skip(bitshiftcount).ToArray();
            bitshiftcount = bitshiftcount + msg.Width;
            if (msg == ExtendedVariableCodes.DEVICE_VERSION)
            {
               var address = (MessageElementStandard<AddressType>)theresponse.Skip(bitshiftcount).ToArray();
               bitshiftcount = bitshiftcount + address.Width;
               var domain = (MessageElement<DomainCodes>)theresponse.Skip(bitshiftcount).ToArray();
               bitshiftcount =bitshiftcount + domain.Width;
               // A reply for another address or domain is not decoded and ends with null, so
               // GetDevicesVersion moves on without copying values.
               if (address == SentAddress && domain == SentDomain)
               {
                  // need a panel headers constructor..
                  var newheaders = new CaldaTia.DeviceVersionValues()
                  {
                     TheAddress = address.Value,
                     TheDomain = domain
                  };
                  if (theresponse.Count >= bitshiftcount + versionmajor.Width)
                  {
                     versionmajor = (MessageElementStandard<VersionMajor>)Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, versionmajor.Width).ToArray());
                     bitshiftcount += versionmajor.Width; // versionmajor
                  }
                  if (theresponse.Count >= bitshiftcount + versionminor.Width)
                  {
                     versionminor = (MessageElementStandard<VersionMinor>)Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, versionminor.Width).ToArray());
                     bitshiftcount += versionminor.Width; // versionmajor
                  }
                  if (theresponse.Count >= bitshiftcount + hotFix.Width)
                  {
                     hotFix = (MessageElementStandard<VersionHotFix>)Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, hotFix.Width).ToArray());
                     bitshiftcount += hotFix.Width; // versionmajor
                  }
                  if (theresponse.Count >= bitshiftcount + buildNumber.Width)
                  {
                     // The offset is not advanced because this is the last field read.
                     buildNumber = (MessageElementStandard<VersionBuildNumber>)Encoding.UTF8.GetString(theresponse.GetRange(bitshiftcount, buildNumber.Width).ToArray());
                     // we don't really need to check and count anymore
                  }
                  
                  // assign these versionvalues from serialised uint numbers..

                  // the serialisation code doesn't yet support anything greater than a uint
                  // it is not possible to convert a string to a uint.
                  uint.TryParse(versionmajor.ToString(), out newheaders.VersionMajor);// panelVersionmajor;
                  // A missing or non-numeric field parses to 0.
                  uint.TryParse(versionminor.ToString(), out newheaders.VersionMinor);// panelVersionmajor;
                  uint.TryParse(hotFix.ToString(), out newheaders.VersionHotFix);// panelVersionmajor;
                  uint.TryParse(buildNumber.ToString(), out newheaders.VersionBuildNumber);// panelVersionmajor;
                  
                  TriggerEvent(newheaders);
                  Acked = true;
                  Finished = true;
               }
            }
         }
         // once we have ascertained that we have ack'ed, serial'ed and sent, but couldn't find the real response.
         // we trigger a null response (meaning we got everything back good, but we just couldn't find the real response - the response info was not logged)
         // this is thefault of the programmer, not the protocol.
         if (!Finished)
         {
            TriggerEvent(null);
            Finished = true;
         }
      }

   }
   /// <inheritdoc />
   public class SignallingStatusPacket : Packet
   {
      /// <summary>
      /// Sends the single SIGNALLING_STATUS code. The reply content is not read, so callers only
      /// learn that a response arrived.
      /// </summary>
      public SignallingStatusPacket()
      {
         ThePacketMode = PacketMode.TransparentPacketMode;
         Ackable = false;
         var op = (MessageElement<OperatingCodes>) OperatingCodes.SIGNALLING_STATUS;
         // define the job and response callback
         OnResponse += SignallingStatusPacket_OnResponse;

         // NEW definition method
         var pre = (ByteString) op;
         Payload.Add(pre);

         TheOp = op;
      }
      private void SignallingStatusPacket_OnResponse(Packet TheResponse)
      {
         TriggerEvent(null);
         Finished = true;
      }

   }
}
