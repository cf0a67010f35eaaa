/*
 * Exposes the model type a converter handles and its fsAotVersionInfo.
 */
using System;

namespace FullSerializer
{
    public interface fsIAotConverter
    {
        Type ModelType { get; }

        fsAotVersionInfo VersionInfo { get; }
    }
}
