/*
 * Extends FrameworkPropertyMetadata with a SampleMetadataOptions value. The default value is
 * passed to the base class, and the options are kept and exposed read-only.
 */
using System.Windows;

namespace DRANEVIO
{
    public class SampleMetadata : FrameworkPropertyMetadata
    {
        private SampleMetadataOptions _options;

        public SampleMetadata(object defaultValue, SampleMetadataOptions options)
            : base(defaultValue)
        {
            _options = options;
        }

        public SampleMetadataOptions Options
        {
            get { return _options; }
        }
    }
}
