/*
 * Plain data shapes with lowercase property names. A reserve part carries ids, date, number and
 * total as strings, plus one guest and a list of items. Each item holds count, price, discount and
 * cost as strings. A guest carries name parts, phone and email lists, birthday, gender and a list
 * of cards, each with a number and a track.
 */
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs
{
    public class ReservePart
    {
        public string guid { get; set; }

        public string reserveGUID { get; set; }

        public string date { get; set; }

        public string number { get; set; }

        public string total { get; set; }

        public Guest guest { get; set; }

        public List<Item> items { get; set; }
    }

    public class Item
    {
        public string guid { get; set; }

        public string name { get; set; }

        public string count { get; set; }

        public string price { get; set; }

        public string discount { get; set; }

        public string cost { get; set; }

    }

    public class Guest
    {
        public string guid { get; set; }

        public string surname { get; set; }

        public string name { get; set; }

        public string middleName { get; set; }

        public List<string> phones { get; set; }

        public List<string> emails { get; set; }

        public string birthday { get; set; }

        public string gender { get; set; }

        public List<Card> cards { get; set; }
    }

    public class Card
    {
        public string cardNumber { get; set; }

        public string cardTrack { get; set; }

    }


}
