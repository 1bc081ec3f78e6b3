/*
 * Server error codes as constants, plus GetErrorMsg, which turns a code into a log line of the
 * form "***[errorCode N] text". The switch repeats the constants' numbers as literals, so a new
 * code needs both a constant and a case, or it prints "unregistered error".
 */
using UnityEngine;

namespace DorteRia
{
    public class ErrorDefinition : MonoBehaviour
    {
        // 공통 에러
        public const int ERROR_WRONG_ACCESS_TOKEN = 401;
        public const int ERROR_SERVER_ERROR = 500;
        public const int ERROR_WRONG_PARAMS = 1001;

        /// <summary>
        /// Codes from 1002 up cover user data checks, jewel purchase and receipt checks, and double
        /// orders.
        /// </summary>
        public const int ERROR_WRONG_USER = 1002;
        public const int ERROR_NO_USERDATA = 1003;
        public const int ERROR_LOCAL_JEWEL_HACK_SUSPECT = 1004;
        public const int ERROR_USER_UPDATE_DENY = 1005;
        public const int ERROR_JEWEL_GET_PRODUCTINFO_BY_ID_FAIL = 1006;
        public const int ERROR_JEWEL_DEVICE_TYPE = 1007;
        public const int ERROR_USERDATA_CHANGE_FAIL = 1008;
        public const int ERROR_JEWEL_RECEIPT_PROVE_FAIL_ORDERID = 1009;
        public const int ERROR_JEWEL_RECEIPT_PROVE_FAIL_PRODUCTID = 1010;
        public const int ERROR_JEWEL_RECEIPT_PROVE_FAIL_ETC = 1011;

        public const int ERROR_JEWEL_DOUBLE_ORDER = 1012;
        /// <summary>
        /// Example: 1012 yields "***[errorCode 1012] double order", and 999 yields "***[errorCode
        /// 999] unregistered error". It only builds text and does not throw or log.
        /// </summary>
        public static string GetErrorMsg(int errorCode_)
        {
            var strErrorCode = string.Empty;
            switch(errorCode_)
            {
                case 401: strErrorCode = "wrong access token"; break;
                case 500: strErrorCode = "server error"; break;
                case 1001: strErrorCode = "wrong parameters"; break;
                case 1002: strErrorCode = "different user uid"; break;
                case 1003: strErrorCode = "have no user data"; break;
                case 1004: strErrorCode = "local has more amount of jewel than server"; break;
                case 1005: strErrorCode = "user data update is denied because gid is no changed."; break;
                case 1006: strErrorCode = "fail to get product info by id(jewel try)"; break;
                case 1007: strErrorCode = "device type error(jewel try)"; break;
                case 1008: strErrorCode = "user data change fail"; break;
                case 1009: strErrorCode = "receipt fail - order id"; break;
                case 1010: strErrorCode = "receipt fail - product id"; break;
                case 1011: strErrorCode = "receipt fail - etc"; break;
                case 1012: strErrorCode = "double order"; break;

                default: strErrorCode = "unregistered error"; break;
            }

            return Utility.UseStringBuilder("***[errorCode {0}] {1}", errorCode_, strErrorCode);
        }
    } // end of class ErrorDefinition
} // end of script
