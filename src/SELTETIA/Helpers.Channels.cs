using System;

namespace SELTETIA
{
    public static partial class Helpers
    {

        /// <summary>
        /// Derives five user channels in the range 1 to 32 from a seed. The channels alternate
        /// between the low half (1 to 16) and the high half (17 to 32), and each is kept more than
        /// 2 away from the earlier picks in its half that it is checked against. The same seed
        /// always gives the same five channels.
        /// </summary>
        public class ChannelCalc2
        {
            public const byte u8USER_MAXIMUM_CHANNELS = 32;
            public const byte u8USER_LAST_CHANNEL_HI_BAND = u8USER_MAXIMUM_CHANNELS;
            public const byte u8USER_MIDDLE_CHANNEL = u8USER_LAST_CHANNEL_HI_BAND / 2;
            public const byte u8USER_FIRST_CHANNEL = 1;
            public const byte u8CHANNEL_SPACING_2 = 2;
            public const byte u8FIRST_CHANNEL_RANGE_START = 7;
            public const byte u8FIRST_CHANNEL_RANGE_END = 23;
            /// <summary>
            /// 7 to 23 inclusive is 17 channels and 30 to 45 is 16. That makes 33 real channels for
            /// 32 user numbers, because 19 is skipped.
            /// </summary>
            public const byte u8FIRST_CHANNEL_RANGE = 17;
            public const byte u8SECOND_CHANNEL_RANGE_START = 30;
            public const byte u8SECOND_CHANNEL_RANGE_END = 45;
            public const byte u8SECOND_CHANNEL_RANGE = 16;
            public const byte u8COMMISSION_CHANNEL = 19;

            public struct RfChannelsType
            {
                public byte UserRandomChannel1;
                public byte UserRandomChannel2;
                public byte UserRandomChannel3;
                public byte UserRandomChannel4;
                public byte UserRandomChannel5;
            };

            static uint u32RandomNextSeed;

            public ChannelCalc2() { }

            static byte ConvertUserRandomToRealChannel(byte u8UserChannel)
            {
                byte Temp;
                // User 1 maps to 7 and user 17 to 23. A result landing on the commission channel
                // 19 moves up to 20.
                Temp = (byte)(u8UserChannel - 1 + u8FIRST_CHANNEL_RANGE_START);
                if (Temp >= u8FIRST_CHANNEL_RANGE_START && Temp <= u8FIRST_CHANNEL_RANGE_END)
                {
                    if (Temp == u8COMMISSION_CHANNEL)
                    {
                        Temp++;
                    }
                    return Temp;
                }
                else
                {
                    // Past the first range, user 18 maps to 30 and user 32 to 44. User 0 and any
                    // user number above 33 return 0.
                    Temp = (byte)(u8UserChannel - 1 - u8FIRST_CHANNEL_RANGE + u8SECOND_CHANNEL_RANGE_START);
                    if (Temp >= u8SECOND_CHANNEL_RANGE_START && Temp <= u8SECOND_CHANNEL_RANGE_END)
                    {
                        return Temp;
                    }
                }

                return 0;
            }

            /// <summary>
            /// "Randomly" generate five channels using the current CIE ID to seed the "Random" number generator.
            /// </summary>
            /// <returns>The five generated channels (in users form)</returns>
            public static RfChannelsType GenerateChannels(uint CIE_Seed)
            {
                // The shared static state is reseeded on every call, so the output depends only on
                // CIE_Seed.
                SeedRandom(CIE_Seed);

                sbyte UserRandomChannel1, UserRandomChannel2, UserRandomChannel3, UserRandomChannel4, UserRandomChannel5;
                sbyte ChannelSpacing = (sbyte)u8CHANNEL_SPACING_2;

                RfChannelsType TempRfChannelSettings = new RfChannelsType();

                // Example: seed 1 gives 16838 on the first draw, and 16838 % 32 = 6, so channel 1
                // is 7.
                UserRandomChannel1 = (sbyte)((GetRandomNumber() % u8USER_LAST_CHANNEL_HI_BAND) + 1);

                // Channel 1's half decides the pattern. Channels 1, 3 and 5 share its half, while
                // channels 2 and 4 go to the other half.
                if (UserRandomChannel1 > u8USER_MIDDLE_CHANNEL)
                {
                    UserRandomChannel2 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                    // Redraws until channel 3 is at least 3 away from channel 1. The half holds 16
                    // values and only 5 are excluded, so a candidate always exists.
                    do
                    {
                        UserRandomChannel3 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                        UserRandomChannel3 += (sbyte)u8USER_MIDDLE_CHANNEL;
                    } while (Getabs(UserRandomChannel3 - UserRandomChannel1) <= ChannelSpacing);

                    do
                    {
                        UserRandomChannel4 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                    } while (Getabs(UserRandomChannel4 - UserRandomChannel2) <= ChannelSpacing);


                    // Channel 5 must be at least 3 away from both channel 1 and channel 3.
                    do
                    {
                        UserRandomChannel5 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                        UserRandomChannel5 += (sbyte)u8USER_MIDDLE_CHANNEL;
                    } while (Getabs(UserRandomChannel5 - UserRandomChannel1) <= ChannelSpacing || Getabs(UserRandomChannel5 - UserRandomChannel3) <= ChannelSpacing);
                }
                else
                {
                    UserRandomChannel2 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                    UserRandomChannel2 += (sbyte)u8USER_MIDDLE_CHANNEL;

                    do
                    {
                        UserRandomChannel3 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                    } while (Getabs(UserRandomChannel3 - UserRandomChannel1) <= ChannelSpacing);

                    do
                    {
                        UserRandomChannel4 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                        UserRandomChannel4 += (sbyte)u8USER_MIDDLE_CHANNEL;
                    } while (Getabs(UserRandomChannel4 - UserRandomChannel2) <= ChannelSpacing);

                    do
                    {
                        UserRandomChannel5 = (sbyte)((GetRandomNumber() % u8USER_MIDDLE_CHANNEL) + 1);
                    } while (Getabs(UserRandomChannel5 - UserRandomChannel1) <= ChannelSpacing || Getabs(UserRandomChannel5 - UserRandomChannel3) <= ChannelSpacing);
                }
                TempRfChannelSettings.UserRandomChannel1 = (byte)UserRandomChannel1;
                TempRfChannelSettings.UserRandomChannel2 = (byte)UserRandomChannel2;
                TempRfChannelSettings.UserRandomChannel3 = (byte)UserRandomChannel3;
                TempRfChannelSettings.UserRandomChannel4 = (byte)UserRandomChannel4;
                TempRfChannelSettings.UserRandomChannel5 = (byte)UserRandomChannel5;

                return (TempRfChannelSettings);
            }

            /// <summary>
            /// Set the seed for the random number generator
            /// </summary>
            static void SeedRandom(uint u32Seed)
            {
                u32RandomNextSeed = u32Seed;
            }

            /// <summary>
            /// Generate a pseudo-random number between 0 and 32767. The same seed always gives the same sequence.
            /// </summary>
            static uint GetRandomNumber()
            {
                // A linear congruential step that wraps modulo 2^32 under C#'s default unchecked
                // arithmetic. Bits 16 to 30 of the state are returned, giving 0 to 32767.
                u32RandomNextSeed = ((u32RandomNextSeed * 1103515245) + 12345);

                return ((u32RandomNextSeed / 65536) % 32768);
            }

            //abs function
            static uint Getabs(int s32Number)
            {
                // Returns the magnitude as a uint. Callers compare it with a spacing of 2.
                int output = 0;
                if (s32Number < 0)
                {
                    output = -s32Number;
                }
                else
                {
                    output = s32Number;
                }
                return (uint)output;
            }
        }

        /// <summary>
        /// Builds two per-node channel maps, named 8bit and 270bit, for 32 nodes from the
        /// identifier passed to the constructor. Entry 0 of each map also becomes the Y-prot pair.
        /// Channels are kept as user numbers 1 to 32 and converted to real channels only when
        /// handed on.
        /// </summary>
        public class ChannelCalc
        {
            public const byte u8MAXIMUM_NODES_IN_SYSTEM = 32;
            /// <summary>
            /// 0xFF marks an unfilled entry. It matches no user channel and is skipped in the
            /// spacing checks.
            /// </summary>
            public const byte u8INVALID_CHANNEL = 0xFF;

            public const byte u8FIRST_CHANNEL_RANGE_START = 2;
            public const byte u8FIRST_CHANNEL_RANGE_END = 17;
            public const byte u8FIRST_CHANNEL_RANGE = 16;
            public const byte u8SECOND_CHANNEL_RANGE_START = 30;
            public const byte u8SECOND_CHANNEL_RANGE_END = 45;
            public const byte u8SECOND_CHANNEL_RANGE = 16;
            public const byte u8FIRST_USER_CHANNEL = 1;
            public const byte u8FIRST_USER_CHANNEL_HI_BAND = 17;
            public const byte u8LAST_USER_CHANNEL = 32;

            //x-prot
            public const byte u8MAX_USABLE_Y_CHANNELS = 32;
            public const byte ucMAX_Y_USED_CHANNELS = 2;
            public const byte ucMAXIMUM_NODES_IN_SYSTEM = 32;
            public const byte u8MAX_FREECHOICE_XPROT_CHANNELS = 30;

            public const byte u8MAXIMUM_HOPS = 4;
            public const byte u8MAX_NUMBER_OF_PARENTS_PER_NODE = 1;
            public const byte ucNODE_NUMBER_OF_MASTER = 0;

            public const byte ucFIRST_RCC_NUMBER = ucNODE_NUMBER_OF_MASTER + 1;//1
            public const byte ucMAX_RCCS_IN_SYSTEM = ucMAXIMUM_NODES_IN_SYSTEM - 1;//31

            /// <summary>
            /// 0 can signal failure because user channels start at 1.
            /// </summary>
            public const byte GRC_FAIL = 0;

            public enum ChannelSpacingType
            {
                CHANNEL_SPACING_1 = 1,
                CHANNEL_SPACING_2,
                CHANNEL_SPACING_3,
                CHANNEL_SPACING_4
            };

            public enum ChannelBands
            {
                GET_LO_CHANNEL,
                GET_HI_CHANNEL,
                GET_BOTH_CHANNEL
            };

            /// <summary>
            /// Static, so one identifier is shared by every instance, and a later constructor call
            /// replaces it.
            /// </summary>
            static uint TheIdent;


            public ChannelCalc()
            {

            }

            public ChannelCalc(uint Ident)
            {
                TheIdent = Ident;
                AssignDefaultChannels();
            }

            public static void AssignDefaultChannels()
            {
                byte i, j;
                byte loCh, hiCh;
                byte yProtCh1, yProtCh2;
                byte[] cptrChannelMap8bit = new byte[u8MAXIMUM_NODES_IN_SYSTEM];
                byte[] cptrChannelMap270bit = new byte[u8MAXIMUM_NODES_IN_SYSTEM];
                // Spacing starts at 3 and drops by one each time a pick fails. It is never raised
                // again, so every later pick in this call uses the relaxed value.
                byte channelSpacing = (byte)ChannelSpacingType.CHANNEL_SPACING_3;
                const byte mirrorSpacing = (byte)ChannelSpacingType.CHANNEL_SPACING_4;

                i = 0;
                loCh = 0;
                hiCh = 0;

                for (; i < u8MAXIMUM_NODES_IN_SYSTEM; i++)
                {
                    cptrChannelMap8bit[i] = u8INVALID_CHANNEL;
                    cptrChannelMap270bit[i] = u8INVALID_CHANNEL;
                }

                /* The device ID seeds the generator so the same ID always gives the same channels */
                Random rand = new Random((int)Dp_GetLogonMyDeviceID());

                // The uint identifier is cast to int for the seed, so values above int.MaxValue
                // wrap to a negative seed, which System.Random accepts.
                for (j = 0; j < u8MAXIMUM_NODES_IN_SYSTEM; j++)
                {
                    // Entry 0 holds node 0's pair. Once filled, both of its channels are excluded
                    // from every later pick in either map. On the first pass they are still 0xFF
                    // and exclude nothing.
                    yProtCh1 = cptrChannelMap8bit[0];
                    yProtCh2 = cptrChannelMap270bit[0];
                    if (j <= 30)
                    {
                        // The 8bit channel may come from either band. On GRC_FAIL the spacing is
                        // relaxed and the pick retried. The 270bit channel then comes from the
                        // opposite band.
                        while ((cptrChannelMap8bit[j] = GetRandomChannel(rand, ref cptrChannelMap8bit, ChannelBands.GET_BOTH_CHANNEL, channelSpacing, yProtCh1, yProtCh2)) == GRC_FAIL)
                        {
                            cptrChannelMap8bit[j] = u8INVALID_CHANNEL;
                            channelSpacing--;
                        }

                        /* The 270bit channel is taken from the band opposite the 8bit channel */
                        if (cptrChannelMap8bit[j] <= u8FIRST_CHANNEL_RANGE)
                        {
                            loCh++;
                            while ((cptrChannelMap270bit[j] = GetRandomChannel(rand, ref cptrChannelMap270bit, ChannelBands.GET_HI_CHANNEL, channelSpacing, yProtCh1, yProtCh2)) == GRC_FAIL)
                            {
                                cptrChannelMap270bit[j] = u8INVALID_CHANNEL;
                                channelSpacing--;
                            }
                        }
                        else
                        {
                            hiCh++;
                            while ((cptrChannelMap270bit[j] = GetRandomChannel(rand, ref cptrChannelMap270bit, ChannelBands.GET_LO_CHANNEL, channelSpacing, yProtCh1, yProtCh2)) == GRC_FAIL)
                            {
                                cptrChannelMap270bit[j] = u8INVALID_CHANNEL;
                                channelSpacing--;
                            }
                        }
                    }
                    else
                    {
                        // Only j = 31 lands here. It reuses node 1's 8bit channel, and its 270bit
                        // channel is node 1's moved down by 4 within the same 16-channel band.
                        cptrChannelMap8bit[j] = cptrChannelMap8bit[j - 30];

                        if (cptrChannelMap8bit[j] <= u8FIRST_CHANNEL_RANGE)
                        {
                            // Worked example: node 1 at 18 gives 18 - 4 = 14, which is below 17,
                            // so the result is 32 - (4 - 2) = 30. Node 1 at 21 gives 17. The
                            // subtraction is done in int, so negative intermediate values compare
                            // correctly.
                            if ((cptrChannelMap270bit[j - 30] - mirrorSpacing) < u8FIRST_USER_CHANNEL_HI_BAND)
                            {
                                cptrChannelMap270bit[j] = (byte)(u8LAST_USER_CHANNEL - (mirrorSpacing - (cptrChannelMap270bit[j - 30] - u8FIRST_CHANNEL_RANGE)));
                            }
                            else
                            {
                                cptrChannelMap270bit[j] = (byte)(cptrChannelMap270bit[j - 30] - mirrorSpacing);
                            }
                        }
                        else
                        {
                            // The low band wraps the same way. Node 1 at 2 gives 16 - (4 - 2) =
                            // 14, and at 5 gives 1.
                            if ((cptrChannelMap270bit[j - 30] - mirrorSpacing) < u8FIRST_USER_CHANNEL)
                            {
                                cptrChannelMap270bit[j] = (byte)(u8FIRST_CHANNEL_RANGE - (mirrorSpacing - cptrChannelMap270bit[j - 30]));
                            }
                            else
                            {
                                cptrChannelMap270bit[j] = (byte)(cptrChannelMap270bit[j - 30] - mirrorSpacing);
                            }
                        }
                    }
                }

            // Entry 0 of each map goes out as the Y-prot pair, as well as being node 0's X-prot
            // pair in the loop below.
            Dp_SetYPROTRadioChannels(ConvertUserToRealChannel(cptrChannelMap8bit[0]),
                                                                ConvertUserToRealChannel(cptrChannelMap270bit[0]));

                for (i = 0; i < u8MAXIMUM_NODES_IN_SYSTEM; i++)
                {
                    Dp_SetNodeXProtChannels(i, ConvertUserToRealChannel(cptrChannelMap8bit[i]),
                                                                        ConvertUserToRealChannel(cptrChannelMap270bit[i]));
                }

            }

            /// <summary>
            /// Picks a channel in the requested band that keeps the minimum spacing from the channels already in the map
            /// </summary>
            /// <param name="random">The seeded random object, ensures that results are not repetitive</param>
            public static byte GetRandomChannel(Random random, ref byte[] cptrChannelMap, ChannelBands cbHiLoChannel, byte u8MinimumChannelSpacing, byte u8YProtCh1, byte u8YProtCh2)
            {
                // Returns a channel in the requested band that meets three rules. It equals
                // neither Y-prot channel. It is not already in the map. It keeps at least
                // u8MinimumChannelSpacing from map entries in the same band, with the bands split
                // at 17. Example: spacing 3 with 5 already taken rules out 3 to 7. Returns
                // GRC_FAIL when no channel qualifies.
                byte i;
                byte j;
                byte u8ChannelRandomLower, u8ChannelRandomUpper;
                byte u8RandomChannel;

                // The bands are LO 1 to 16, HI 17 to 32 and BOTH 1 to 32. The upper bounds set
                // here are exclusive.
                if (ChannelBands.GET_LO_CHANNEL == cbHiLoChannel)
                {
                    u8ChannelRandomLower = u8FIRST_USER_CHANNEL;
                    u8ChannelRandomUpper = u8FIRST_USER_CHANNEL_HI_BAND;
                }
                else if (ChannelBands.GET_HI_CHANNEL == cbHiLoChannel)
                {
                    u8ChannelRandomLower = u8FIRST_USER_CHANNEL_HI_BAND;
                    u8ChannelRandomUpper = (byte)((u8LAST_USER_CHANNEL + 1));
                }
                else
                {
                    u8ChannelRandomLower = u8FIRST_USER_CHANNEL;
                    u8ChannelRandomUpper = (byte)((u8LAST_USER_CHANNEL + 1));
                }

                /* protect now against overloop and never get a match */
                for (i = u8ChannelRandomLower; i < u8ChannelRandomUpper; i++)
                {
                    // Channels equal to either Y-prot channel are never candidates.
                    if (i != u8YProtCh1 && i != u8YProtCh2)
                    {
                        j = 0;
                        for (; j < u8MAXIMUM_NODES_IN_SYSTEM; j++)
                        {
                            if (cptrChannelMap[j] == i) break;
                            if (i < u8FIRST_CHANNEL_RANGE_END)
                            {
                                if (cptrChannelMap[j] != u8INVALID_CHANNEL && cptrChannelMap[j] < u8FIRST_CHANNEL_RANGE_END)
                                {
                                    if (Math.Abs(cptrChannelMap[j] - i) < u8MinimumChannelSpacing)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (cptrChannelMap[j] != u8INVALID_CHANNEL && cptrChannelMap[j] >= u8FIRST_CHANNEL_RANGE_END)
                                {
                                    if (Math.Abs(cptrChannelMap[j] - i) < u8MinimumChannelSpacing)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // j reaching 32 means no map entry ruled i out, so a valid channel exists.
                        if ((j) == u8MAXIMUM_NODES_IN_SYSTEM)
                        {
                            break;
                        }
                    }
                }

                // Reaching the band's upper bound means no channel qualified. Returning here lets
                // the caller relax the spacing, instead of the random draws below never finding a
                // match.
                if (u8ChannelRandomUpper == i)
                {
                    return (GRC_FAIL);
                }

                do
                {
                    if (ChannelBands.GET_LO_CHANNEL == cbHiLoChannel)
                    {
                        // The draws cover the same ranges as the scan: LO 1 to 16, HI 17 to 32,
                        // BOTH 1 to 32.
                        u8RandomChannel = (byte)((random.Next((int)u8FIRST_CHANNEL_RANGE)) + 1);
                    }
                    else if (ChannelBands.GET_HI_CHANNEL == cbHiLoChannel)
                    {
                        u8RandomChannel = (byte)((random.Next((int)u8FIRST_CHANNEL_RANGE)) + u8FIRST_CHANNEL_RANGE + 1);
                    }
                    else
                    {
                        u8RandomChannel = (byte)((random.Next((int)u8LAST_USER_CHANNEL)) + 1);
                    }

                    j = 0;
                    for (; j < u8MAXIMUM_NODES_IN_SYSTEM; j++)
                    {
                        // Same tests as the scan, with the Y-prot check made for every entry.
                        if (u8RandomChannel == u8YProtCh1 || u8RandomChannel == u8YProtCh2 || cptrChannelMap[j] == u8RandomChannel) break;
                        if (u8RandomChannel < u8FIRST_CHANNEL_RANGE_END)
                        {
                            if (cptrChannelMap[j] != u8INVALID_CHANNEL && cptrChannelMap[j] < u8FIRST_CHANNEL_RANGE_END)
                            {
                                if (Math.Abs(cptrChannelMap[j] - u8RandomChannel) < u8MinimumChannelSpacing)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (cptrChannelMap[j] != u8INVALID_CHANNEL && cptrChannelMap[j] >= u8FIRST_CHANNEL_RANGE_END)
                            {
                                if (Math.Abs(cptrChannelMap[j] - u8RandomChannel) < u8MinimumChannelSpacing)
                                {
                                    break;
                                }
                            }
                        }
                    }

                } while (j != u8MAXIMUM_NODES_IN_SYSTEM);

                return u8RandomChannel;
            }

            /// <summary>
            /// User channels 1 to 16 map to 2 to 17, and 17 to 32 map to 30 to 45. For example,
            /// user 5 gives 6 and user 20 gives 33. User 0 and the unfilled marker 0xFF both come
            /// out as 0 through byte wraparound.
            /// </summary>
            public static byte ConvertUserToRealChannel(byte ucUserChannel)
            {
                byte ucTemp;

                ucTemp = (byte)((ucUserChannel - 1) + u8FIRST_CHANNEL_RANGE_START);
                if (ucTemp >= u8FIRST_CHANNEL_RANGE_START && ucTemp <= u8FIRST_CHANNEL_RANGE_END)
                {
                    return (ucTemp);
                }
                else
                {
                    ucTemp = (byte)((ucUserChannel - 1 - u8FIRST_CHANNEL_RANGE) + u8SECOND_CHANNEL_RANGE_START);
                    if (ucTemp >= u8SECOND_CHANNEL_RANGE_START && ucTemp <= u8SECOND_CHANNEL_RANGE_END)
                    {
                        return (ucTemp);
                    }
                }

                return (0);
            }

            public static void Dp_SetYPROTRadioChannels(byte ChanA, byte ChanB)
            {
            }

            public static void Dp_SetNodeXProtChannels(byte LoopCount, byte ChanA, byte ChanB)
            {
            }

            /// <summary>
            /// Returns the identifier last stored by the constructor, or 0 if none has been stored.
            /// </summary>
            public static uint Dp_GetLogonMyDeviceID()
            {
                return TheIdent;
            }
        }
    }
}
