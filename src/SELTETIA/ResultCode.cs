/*
 * Lists operation result codes with implicit values counting from 0, so ERROR_OK is 0 and
 * ERROR_UNKNOWN is 19.
 */
using Newtonsoft.Json;

namespace SELTETIA
{
    public enum ResultCode
    {
        ERROR_OK,
        ERROR_FAILED,
        ERROR_CRC,
        ERROR_PACKET_CREATION_ERROR,
        ERROR_RANGE,
        ERROR_NOT_ENOUGH_SLOTS,
        ERROR_INVALID_PROJECT,
        ERROR_INVALID_SIZE,
        ERROR_INVALID_POINTNUMBER,
        ERROR_INVALID_OPTION,
        ERROR_INVALID_PARENT_DEVICE,
        ERROR_NOT_UNIQUE_VALUE,
        ERROR_NO_COMMS_STREAM,
        ERROR_RECIEVE_PACKET_UNHANDLED,
        ERROR_INVALID_MAC,
        ERROR_TXEXPIRED,
        ERROR_IN_FIRE_STATE,
        ERROR_INVALID_IDENT,
        ERROR_INVALID_CHARACTER,
        ERROR_UNKNOWN,
        /// <summary>
        /// NOERROR is an alias of ERROR_OK and shares the value 0, so ToString may print either
        /// name.
        /// </summary>
        NOERROR = ERROR_OK
    };
}
