using System;
using System.Collections.Generic;
using CaldaTia;
using SELTETIA;

namespace BrabeTra
{
    /// <summary>
    /// A user's access level on the panel, with its localized description.
    /// </summary>
    public class AccessLevel : BasicDescriptionLookup<AccessLevels>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { AccessLevels.AccessLevel0, "" },
                    { AccessLevels.AccessLevel1, "AccessLevels_AccessLevel1" },
                    { AccessLevels.AccessLevel2, "AccessLevels_AccessLevel2" },
                    { AccessLevels.AccessLevel3, "AccessLevels_AccessLevel3" },
                    { AccessLevels.AccessLevel4, "AccessLevels_AccessLevel4" },
                };
            }
        }

        public AccessLevel()
        {
            Setup();
            _Value = AccessLevels.AccessLevel1;
        }

        public AccessLevel(AccessLevels Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(AccessLevels), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator AccessLevel(AccessLevels Val)
        {
            return new AccessLevel(Val);
        }
    }

    /// <summary>
    /// One function a user may use. Two of them are equal when they are the same function, so
    /// a user's function list can be searched with a new instance.
    /// </summary>
    public class UserFunction
    {
        public UserFunctions Value { get; private set; }

        public UserFunction(UserFunctions Function)
        {
            Value = Function;
        }

        public override bool Equals(object obj)
        {
            return obj is UserFunction other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
