/*
 * Supplies one-byte handshake sequences, each property returning a new array so callers cannot
 * alter a shared one.
 */
using System;
using System.Windows;
using SELTETIA;

namespace TalvoMex
{
    public static class Handshake
    {
        public static Byte[] Ping { get { return new Byte[] { 5 }; } }//ENQ
        public static Byte[] PingACK { get { return new Byte[] { 7 }; } }//ENQ-ACK
        public static Byte[] ACK { get { return new Byte[] { 6 }; } }
        public static Byte[] NAK { get { return new Byte[] { 8 }; } }
    }
}
