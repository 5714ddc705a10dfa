/*
 * Declares a UI that can be shown and that returns a list of layovers and a begin time.
 */
using System;
using System.Collections.Generic;

namespace dip.UI
{
    interface ILayoversUi
    {
        void Show();
        List<Layover> GetLayovers();
        DateTime GetBeginTime();
    }
}
