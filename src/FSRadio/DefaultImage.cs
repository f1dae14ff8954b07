/*
 * A GMap.NET PureImage whose Dispose override does nothing, so disposing it releases nothing.
 */
using GMap.NET;

namespace FSRadio
{
    public class DefaultImage : PureImage
    {
        public override void Dispose()
        {
        }
    }
}
