/*
 * Provides static entry points that queue event requests for the dispatcher in Task through
 * Controller.Request. Check(name, result) evaluates the named event's trigger first and answers
 * false immediately when it is not met; the other methods queue without evaluating. The bool
 * results tell whether a request was queued, except Check(name), which always returns false.
 */
using Valrabex.GameData;
using System;
using UnityEngine;

namespace Valrabex.Event
{
    public static class Trigger
    {
        public static bool Check( string name, Action<bool> result)
        {
            Controller.QueParam queParam = new Event.Controller.QueParam();

            EventHeartmanData heartmanData = EventData.GetEventHeartman(name);
            if (heartmanData != null)
            {
                // -1 makes PanelTask pick the default entry through GetEventData.
                queParam.iParam1 = -1;
                if (heartmanData.CheckEventTrigger() == true)
                {
                    Valrabex.Event.Controller.Request(name, queParam, result );
                    return true;
                }
                else
                {
                    // Nothing is queued here: the callback runs synchronously with false and the
                    // method returns false.
                    result(false);
                }
            }
            else
            {
                if (name.Equals("final"))
                {
                    Valrabex.Event.Controller.Request(name, queParam, result);
                    return true;
                }
                else
                {
                    // Any unknown name other than "final" still queues an "end" request, so the
                    // callback is answered through Task, which reports false for "end".
                    Valrabex.Event.Controller.Request("end", queParam, result);
                    return true;
                }
            }


            return false;
        }


        public static bool Check( string name)
        {
            Controller.QueParam queParam = new Event.Controller.QueParam();

            EventHeartmanData heartmanData = EventData.GetEventHeartman(name);
            if (heartmanData != null)
            {
                queParam.iParam1 = -1;
            }

            // Queued without checking the trigger and with no callback.
            Valrabex.Event.Controller.Request(name, queParam, null );

            return false;
        }

        public static bool ImagePanelRequest(string name, Action<bool> result)
        {
            Controller.QueParam queParam = new Event.Controller.QueParam();
            // The name travels in sParam1 and becomes the ImagePanelTask's prefab name.
            queParam.sParam1 = name;

            Valrabex.Event.Controller.Request("imgpanel", queParam, result);
            return true;
        }

        public static bool HeartmanRequest(string name, uint id, Action<bool> result)
        {
            EventHeartmanData heartmanData = EventData.GetEventHeartman(name);
            if (heartmanData != null)
            {
                Controller.QueParam queParam = new Event.Controller.QueParam();
                // Passes a specific entry id; without event data nothing is queued and result is
                // never called.
                queParam.iParam1 = (int)id;
                Valrabex.Event.Controller.Request(name, queParam, result);
                return true;
            }

            return false;
        }

        public static bool Busy()
        {
            // Always reports not busy.
            return false;
        }
    }
}
