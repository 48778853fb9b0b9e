/*
 * Declares an internal delegate type with no parameters and no result.
 */
using UnityEngine;

namespace Garvevik
{
    internal delegate void SNSShareDelegate();
}
