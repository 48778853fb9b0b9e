/*
 * Declares a public delegate taking one string and returning nothing.
 */
using UnityEngine;

namespace Garvevik
{
    public delegate void OnFacebookFeed(string param);
}
