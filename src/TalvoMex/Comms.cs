/*
 * Defines request packets exchanged with a device over a comms stream and the code that interprets
 * their replies. Each Packet subclass selects transparent mode, builds its payload by
 * concatenating the byte forms of MessageElement values and optional text, and subscribes a
 * handler to OnResponse that decodes the reply and reports one result through TriggerEvent. The
 * result is a bool for open-comms requests, an ASCII code for start of configuration, and an int
 * or a partition element for the GETLONG queries. PacketHandlerInitialiser maps attribute byte
 * keys to handler classes by reflection. InitiateActiveConfiguration sends the set-active request
 * over an ICommsStream, reports the outcome and closes the port.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;

namespace TalvoMex
{
    /// <summary>
    /// Builds its map once, in the static constructor, by scanning the executing assembly for
    /// classes that carry HandlesResponseAttribute and recording each attribute's DataString
    /// against that class.
    /// </summary>
    public class PacketHandlerInitialiser
    {
        // Singleton access to handlers.
        private static readonly Dictionary<byte[], System.Type> MessageHandlerClasses = null;

        static PacketHandlerInitialiser( )
        {
            if( MessageHandlerClasses is null )
            {
                // With the default comparer, byte[] keys compare by reference. A lookup matches
                // only the same array instance, not another array holding equal bytes.
                MessageHandlerClasses = new Dictionary<byte[], System.Type>( );

                // Iterate through all classes in the assembly.

                foreach( var type in Assembly.GetExecutingAssembly( ).GetTypes( ) )
                {
                    // Get all classes that can be instantiated.

                    if( !type.IsClass )
                        continue;

                    var tType = type.UnderlyingSystemType;
                    if( tType is null )
                        continue;

                    // Passing true also picks up the attribute from base classes, so a subclass of
                    // a handler is registered under the same keys as its base.
                    var tBaseTypeAttributes = tType.GetCustomAttributes( typeof( HandlesResponseAttribute ), true );
                    if( tBaseTypeAttributes.Length == 0 )
                        continue;

                    // A class with several attributes is registered once per key. Add throws if
                    // the same key instance is added twice, and that exception makes the type
                    // initializer fail.
                    foreach( HandlesResponseAttribute attribute in tBaseTypeAttributes )
                        MessageHandlerClasses.Add( attribute.DataString, type.UnderlyingSystemType );
                }
            }
        }
    }

    /// <summary>
    /// A no-op request that carries only the NULL_JOB operating code. Any reply, Ack or not, raises
    /// the event with null.
    /// </summary>
    public class NullPacket : Packet
    {
        // null request

        public NullPacket( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            TheOp = OperatingCodes.NULL_JOB;

            TheJob = VariableCodes.NONE;

            // Wrapping the enum in MessageElement gives it the explicit byte[] conversion used to
            // build the payload.
            var operatingCode = (MessageElement<OperatingCodes>)TheOp;

            Payload.Add( (byte[])operatingCode );

            OnResponse += NullPacket_OnResponse;
        }

        private void NullPacket_OnResponse( Packet TheResponse )
        {
            TriggerEvent( null );
        }
    }

    /// <summary>
    /// Asks the device to open comms for reading, optionally with a PIN and a timeout. The result
    /// is true on Ack, and false on any other reply or when the timeout fires first.
    /// </summary>
    public class OpenCommsForReadPacket : Packet
    {
        /// <summary>
        /// Created only when a nonzero timeout is given. Otherwise it stays null, which the
        /// response handler checks before touching it.
        /// </summary>
        private readonly System.Windows.Forms.Timer TimeoutTimer;

        public OpenCommsForReadPacket( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            TheOp = OperatingCodes.OPENCOMMSREAD;

            var operatingCode = (MessageElement<OperatingCodes>)TheOp;

            Payload.Add( (byte[])operatingCode );

            OnResponse += OpenCommsReadPacket_OnResponse;
        }

        public OpenCommsForReadPacket( string PinCode,
                                       int TimeInMs = 0 )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            TheOp = OperatingCodes.OPENCOMMSREAD;

            // PadLeft right-aligns the PIN in eight characters: "1234" becomes four spaces
            // followed by "1234". A PIN longer than eight characters is sent unchanged.
            var payload = (ByteString)(byte[])(MessageElement<OperatingCodes>)TheOp + PinCode.PadLeft( 8, ' ' );

            Payload.Add( (byte[])payload );

            OnResponse += OpenCommsReadPacket_OnResponse;

            // Zero means no timeout. A Windows Forms timer raises Tick through the UI thread's
            // message loop, so the timeout fires only while that loop is running.
            if( TimeInMs != 0 )
            {
                TimeoutTimer = new System.Windows.Forms.Timer( ) { Interval = TimeInMs };
                TimeoutTimer.Tick += TimeoutTimer_Tick;
                TimeoutTimer.Enabled = true;
            }
        }

        private void TimeoutTimer_Tick( object sender,
                                        System.EventArgs e )
        {
            // Unsubscribing and disabling make the timeout one-shot, so false is reported at most
            // once from here.
            TimeoutTimer.Tick -= TimeoutTimer_Tick;
            TimeoutTimer.Enabled = false;
            TriggerEvent( false );
        }

        private void OpenCommsReadPacket_OnResponse( Packet TheResponse )
        {
            // Stopping the timer when a reply arrives first means the reply decides the result and
            // the timer cannot report false later.
            if( TimeoutTimer is not null )
            {
                TimeoutTimer.Tick -= TimeoutTimer_Tick;
                TimeoutTimer.Enabled = false;
            }

            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack )
            {
                TriggerEvent( true );
                return;
            }

            TriggerEvent( false );
        }
    }

    /// <summary>
    /// Write-mode counterpart of the read request, without a timeout. It reports true on Ack and
    /// false otherwise.
    /// </summary>
    public class OpenCommsForWritePacket : Packet
    {
        public OpenCommsForWritePacket( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            var payload = (byte[])(MessageElement<OperatingCodes>)OperatingCodes.OPENCOMMSWRITE;

            Payload.Add( payload );

            OnResponse += OpenCommsWritePacket_OnResponse;
        }

        public OpenCommsForWritePacket( string PinCode )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            // The PIN is right-aligned to eight characters, as in the read request.
            var payload = (ByteString)(byte[])(MessageElement<OperatingCodes>)OperatingCodes.OPENCOMMSWRITE + PinCode.PadLeft( 8, ' ' );

            Payload.Add( (byte[])payload );

            OnResponse += OpenCommsWritePacket_OnResponse;
        }

        private void OpenCommsWritePacket_OnResponse( Packet TheResponse )
        {
            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack )
                TriggerEvent( true );

            else
                TriggerEvent( false );
        }
    }


    /// <summary>
    /// Announces the start of a configuration transfer. The payload order is operating code,
    /// partition, device count, command count.
    /// </summary>
    public class OpenCommsStartOfConfiguration : Packet
    {
        public OpenCommsStartOfConfiguration( SystemPartitionCodes partition,
                                              int devicecount,
                                              int commandcount )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            var operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.STARTOFCONFIGURATION;
            var systemPartition = (MessageElement<SystemPartitionCodes>)partition;
            var devicesCount = (MessageElementStandard<DevicesCount>)devicecount;
            var commandsCount = (MessageElementStandard<CommandsCount>)commandcount;

            var payload = (ByteString)(byte[])operatingCode + (byte[])systemPartition + (byte[])devicesCount + (byte[])commandsCount;

            Payload.Add( (byte[])payload );

            OnResponse += OpenCommsPacket_OnResponse;
        }

        /// <summary>
        /// Maps the reply to ACK, ACK_FIRE or, for anything else, NAK. The early returns ensure
        /// exactly one event is raised.
        /// </summary>
        private void OpenCommsPacket_OnResponse( Packet TheResponse )
        {
            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack )
            {
                TriggerEvent( ASCIICodes.ACK );
                return;
            }

            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckFire )
            {
                TriggerEvent( ASCIICodes.ACK_FIRE );
                return;
            }

            TriggerEvent( ASCIICodes.NAK );
        }
    }

    /// <summary>
    /// Asks with GETLONG how many configurations the device holds. The event carries the count, or
    /// -1 if the reply cannot be decoded.
    /// </summary>
    public class GetNumberOfConfigurations : Packet
    {
        public GetNumberOfConfigurations( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.NUMBER_OF_CONFIGURATIONS;

            var payload = (ByteString)(byte[])operatingCode + (byte[])extendedVariableCode;

            Payload.Add( (byte[])payload );

            OnResponse += GetNumberOfConfigurations_OnResponse;

            // set for use with rx class
            TheOp = (OperatingCodes)operatingCode;
            TheExtJob = (ExtendedVariableCodes)extendedVariableCode;
            // Unlike the other queries in this file, this packet also records TheOp and TheExtJob
            // and clears Ackable after building the payload.
            Ackable = false;
        }

        private void GetNumberOfConfigurations_OnResponse( Packet TheResponse )
        {
            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.ERROR;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.NONE;
            // The reply is read in sequence. position advances by each element's Width: if the
            // operating code has width w, the variable code is read from offset w and the value
            // from w plus the variable code's width.
            var payload = TheResponse.Payload.GetCommand( ).ToList( );

            int position = 0;

            // The ERROR and NONE starting values serve only to supply Width for Take before being
            // replaced by the decoded elements.
            operatingCode = (MessageElement<OperatingCodes>)payload.Skip( position ).Take( operatingCode.Width ).ToArray( );
            position += operatingCode.Width;

            if( (OperatingCodes)operatingCode == OperatingCodes.RETURNLONG )
            {
                extendedVariableCode = (MessageElement<ExtendedVariableCodes>)payload.Skip( position ).Take( extendedVariableCode.Width ).ToArray( );
                position += extendedVariableCode.Width;

                if( (ExtendedVariableCodes)extendedVariableCode == ExtendedVariableCodes.NUMBER_OF_CONFIGURATIONS )
                {
                    // Everything after the two codes is taken as the count. It is decoded through
                    // ConfigurationsCount, converted to text and parsed, so text that is not an
                    // integer falls through to the -1 path.
                    if( int.TryParse( ((MessageElementStandard<ConfigurationsCount>)payload.Skip( position ).ToArray( )).ToString( ), out int result ) )
                    {
                        TriggerEvent( result );

                        // Acked and Finished are set on both the success and failure paths, so the
                        // packet is closed either way.
                        Acked = true;
                        Finished = true;
                    }
                }
            }

            // Reached with Finished unset when the operating code, the variable code or the parse
            // did not match.
            if( !Finished )
            {
                TriggerEvent( -1 );

                Acked = true;
                Finished = true;
            }
        }
    }

    /// <summary>
    /// Reads the active configuration. The event carries the partition element decoded from the
    /// rest of the reply, or null if the reply is not a matching RETURNLONG.
    /// </summary>
    public class GetActiveConfiguration : Packet
    {
        public GetActiveConfiguration( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.ACTIVE_CONFIGURATION;

            var payload = (ByteString)(byte[])operatingCode + (byte[])extendedVariableCode;

            Payload.Add( (byte[])payload );

            OnResponse += GetActiveConfiguration_OnResponse;
        }

        private void GetActiveConfiguration_OnResponse( Packet TheResponse )
        {
            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.ERROR;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.NONE;
            MessageElement<SystemPartitionCodes> activeConfiguration;

            var payload = TheResponse.Payload.GetCommand( ).ToList( );

            int position = 0;

            operatingCode = (MessageElement<OperatingCodes>)payload.Skip( position ).Take( operatingCode.Width ).ToArray( );
            position += operatingCode.Width;

            if( (OperatingCodes)operatingCode == OperatingCodes.RETURNLONG )
            {
                extendedVariableCode = (MessageElement<ExtendedVariableCodes>)payload.Skip( position ).Take( extendedVariableCode.Width ).ToArray( );
                position += extendedVariableCode.Width;
                if( (ExtendedVariableCodes)extendedVariableCode == ExtendedVariableCodes.ACTIVE_CONFIGURATION )
                {
                    activeConfiguration = (MessageElement<SystemPartitionCodes>)payload.Skip( position ).ToArray( );

                    // The MessageElement itself is passed, not the enum value, so subscribers must
                    // convert it to SystemPartitionCodes themselves.
                    TriggerEvent( activeConfiguration );

                    Finished = true;
                }
            }

            // Not finished is a failed. Indicates an error so get me out of trouble.
            if( !Finished )
            {
                TriggerEvent( null );

                Finished = true;
            }
        }
    }

    /// <summary>
    /// A controller, not a packet. The two-argument constructor sends the set-active request at
    /// once and reports Ack as true through OnActivateEvent. EndActivation then closes the port.
    /// </summary>
    public class InitiateActiveConfiguration
    {
        public event ActivateEventDelegate OnActivateEvent;

        public delegate void ActivateEventDelegate( object ReturnedData );

        private readonly SystemPartitionCodes _partition;

        private readonly ICommsStream _TheComms;

        public InitiateActiveConfiguration( ICommsStream TheComms )
        {
            _TheComms = TheComms;

            // A null stream is rejected with ERROR_NO_COMMS_STREAM, so no constructed instance
            // holds a null stream.
            if( TheComms is null )
                throw new TELLERAError( ResultCode.ERROR_NO_COMMS_STREAM );
        }

        public InitiateActiveConfiguration( ICommsStream TheComms,
                                            SystemPartitionCodes partition )
        {
            _TheComms = TheComms;

            if( TheComms is null )
                throw new TELLERAError( ResultCode.ERROR_NO_COMMS_STREAM );

            _partition = partition;

            var activePartitionPacket = new SetActiveConfiguration( _partition ) { ThePacketMode = Packet.PacketMode.TransparentPacketMode };

            // The handler is attached before sending, so the reply already has a subscriber when
            // it arrives.
            activePartitionPacket.OnResponse += SetActivePartition_OnResponse;

            _TheComms.SendPacketWriteMode( activePartitionPacket );
        }

        private void SetActivePartition_OnResponse( Packet TheResponse )
        {
            // Reports Ack as true and anything else as false. The port stays open here, so ending
            // the session is left to EndActivation.
            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack )
                OnActivateEvent?.Invoke( true );
            else
                OnActivateEvent?.Invoke( false );
        }


        /// <summary>
        /// Passes true, so it raises OnActivateEvent with true, marks activation complete and
        /// closes the port.
        /// </summary>
        public void EndActivation( )
        {
            EndActivation_OnEvent( true );
        }
        private void EndActivation_OnEvent( object ReturnedData )
        {
            OnActivateEvent?.Invoke( ReturnedData );

            // ReturnedData must be a boxed bool, or the cast throws. Both branches close the port
            // and differ only in the IsActivationComplete value.
            if( (bool)ReturnedData )
            {
                _TheComms.IsActivationComplete = true;
                _TheComms.CloseCommsPort( );
            }
            else
            {
                _TheComms.IsActivationComplete = false;
                _TheComms.CloseCommsPort( );
            }
        }
        
    }

    /// <summary>
    /// Request only: it sends SETLONG, ACTIVE_CONFIGURATION and the partition, and attaches no
    /// response handler of its own. The reply is handled by whoever subscribes, as
    /// InitiateActiveConfiguration does.
    /// </summary>
    public class SetActiveConfiguration : Packet
    {
        public SetActiveConfiguration( SystemPartitionCodes partition )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.ACTIVE_CONFIGURATION;
            MessageElement<SystemPartitionCodes> systemPartition = (MessageElement<SystemPartitionCodes>)partition;

            var payload = (ByteString)(byte[])operatingCode + (byte[])extendedVariableCode + (byte[])systemPartition;

            Payload.Add( (byte[])payload );
        }
    }

    /// <summary>
    /// Same layout as GetActiveConfiguration, but for the selected configuration. On success it
    /// returns right after the event and does not set Finished.
    /// </summary>
    public class GetSelectedConfiguration : Packet
    {
        public GetSelectedConfiguration( )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.SELECTED_CONFIGURATION;

            var payload = (ByteString)(byte[])operatingCode + (byte[])extendedVariableCode;

            Payload.Add( (byte[])payload );

            OnResponse += GetSelectedConfiguration_OnResponse;
        }

        private void GetSelectedConfiguration_OnResponse( Packet TheResponse )
        {
            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.ERROR;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.NONE;
            MessageElement<SystemPartitionCodes> selectedConfiguration;
            var payload = TheResponse.Payload.GetCommand( ).ToList( );

            int position = 0;

            operatingCode = (MessageElement<OperatingCodes>)payload.Skip( position ).Take( operatingCode.Width ).ToArray( );
            position += operatingCode.Width;

            if( (OperatingCodes)operatingCode == OperatingCodes.RETURNLONG )
            {
                extendedVariableCode = (MessageElement<ExtendedVariableCodes>)payload.Skip( position ).Take( extendedVariableCode.Width ).ToArray( );
                position += extendedVariableCode.Width;
                if( (ExtendedVariableCodes)extendedVariableCode == ExtendedVariableCodes.SELECTED_CONFIGURATION )
                {
                    selectedConfiguration = (MessageElement<SystemPartitionCodes>)payload.Skip( position ).ToArray( );

                    TriggerEvent( selectedConfiguration );

                    // Returning here skips the failure block below, so a successful reply raises
                    // exactly one event.
                    return;
                }
            }

            // Not finished is a failed. Indicates an error so get me out of trouble.
            if( !Finished )
            {
                TriggerEvent( null );

                Finished = true;
            }
        }
    }

    /// <summary>
    /// Sets the selected partition. On Ack the event fires with null, and on any other reply no
    /// event is raised.
    /// </summary>
    public class SetSelectedConfiguration : Packet
    {
        public SetSelectedConfiguration( SystemPartitionCodes partition )
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> operatingCode = (MessageElement<OperatingCodes>)OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> extendedVariableCode = (MessageElement<ExtendedVariableCodes>)ExtendedVariableCodes.SELECTED_CONFIGURATION;
            MessageElement<SystemPartitionCodes> systemPartition = (MessageElement<SystemPartitionCodes>)partition;

            var payload = (ByteString)(byte[])operatingCode + (byte[])extendedVariableCode + (byte[])systemPartition;

            Payload.Add( (byte[])payload );

            OnResponse += GetActiveConfigurations_OnResponse;
        }

        private void GetActiveConfigurations_OnResponse( Packet TheResponse )
        {
            if( TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack )
            {
                TriggerEvent( null );
            }
        }
    }
}
