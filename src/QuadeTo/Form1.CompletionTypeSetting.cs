using CaldaTia;
using SELTETIA;
using System.Collections.Generic;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// An extention of the Completion Type Enum
        /// </summary>
        public class CompletionTypeSetting : BasicDescriptionLookup<CompletionType>
        {
            /// <summary>
            /// Sets up the description lookup
            /// </summary>
            private void Setup()
            {
                // Only do this first time
                if (Descriptions == null)
                {
                    // The values are resource key names, not display text. The dictionary is built
                    // only while Descriptions is null, so later calls keep the first set.
                    Descriptions = new Dictionary<CompletionType, string>
                    {
                        { CompletionType.UploadSuccess, "CompletionType_UploadSuccess" },
                        { CompletionType.UploadFailed, "CompletionType_UploadFailed" },
                        { CompletionType.DownloadSuccess, "CompletionType_DownloadSuccess" },
                        { CompletionType.DownloadFailed, "CompletionType_DownloadFailed" },
                        { CompletionType.DownloadAborted, "CompletionType_DownloadAborted" },
                        { CompletionType.DownloadStopped, "CompletionType_DownloadStopped" }
                    };
                }
            }
            /// <summary>
            /// Default constructor
            /// </summary>
            /// <param name="Val">The completion type</param>
            public CompletionTypeSetting(
                CompletionType Val // The completion type
                )
            {
                Setup();

                // Rejects an integer cast to CompletionType that names no enum member, throwing
                // TELLERAError with ERROR_INVALID_OPTION.
                if (System.Enum.IsDefined(typeof(CompletionType), Val))
                    _Value = Val;
                else
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);

                _Value = Val;
            }
            /// <summary>
            /// Alternate default constructor
            /// </summary>
            public CompletionTypeSetting()
            {
                Setup();

                // With no value given, the setting starts as UploadSuccess.
                _Value = CompletionType.UploadSuccess;
            }

            /// <summary>
            /// Implicit cast from CompletionType
            /// </summary>
            /// <param name="Val">The completion type</param>
            public static implicit operator CompletionTypeSetting(CompletionType Val) 
                => new CompletionTypeSetting(Val);

        }
    }
}
