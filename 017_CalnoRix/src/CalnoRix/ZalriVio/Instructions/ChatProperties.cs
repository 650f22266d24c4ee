/*
 * Holds the property names that chat handlers use as keys in action property bags and signatures;
 * the first five are user and session inputs and the last four are message fields.
 */
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ChatProperties
    {
        public static String userName = "userName";
        public static String color = "color";
        public static String accountsList = "accountsList";
        public static String sessionIdentifier = "sessionIdentifier";
        public static String sessionId = "sessionId";

        public static String type = "type";
        public static String chatFrom = "chatFrom";
        public static String chatMessage = "chatMessage";
        public static String time = "time";
    }
} 
