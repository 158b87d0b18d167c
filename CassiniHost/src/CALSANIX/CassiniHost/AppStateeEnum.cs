/*
 * Declares a two-value internal enum for application state; with no explicit values, Started is 0
 * and Inited is 1.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;

namespace CALSANIX.CassiniHost
{
    enum AppStateeEnum
    {
        Started,
        Inited
    }
}
