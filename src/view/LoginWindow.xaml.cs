/*
 * Declares NextPrimeDelegate, a parameterless delegate returning void, in SybeLio.view.
 */
using System.Windows;
using System.Windows.Controls;

namespace SybeLio.view
{
    public delegate void NextPrimeDelegate();
}
