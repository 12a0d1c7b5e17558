/*
 * Describes one main-menu entry: display text, target type, font icon, optional service names, a
 * flag and an optional page string. The two constructors differ only in how service names arrive,
 * one taking a single name and the other an array. Id is set by neither constructor, so it stays
 * Guid.Empty until assigned.
 */
using System;
namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class MainMenuItem
    {
        public MainMenuItem(string title, string description, Type targetType, string fontIcon, string uffWebServiceName = "", bool isResp = false, string openUffWebPage = null)
        {
            Title = title;
            Description = description;
            TargetType = targetType;
            FontIcon = fontIcon;
            // When the name is null or empty, UffWebServiceNames stays null instead of becoming an
            // array holding an empty string; the default "" leaves it null.
            if (!String.IsNullOrEmpty(uffWebServiceName))
            {
                UffWebServiceNames = new[] { uffWebServiceName };
            }
            IsResp = isResp;
            OpenUffWebPage = openUffWebPage;
        }

        public MainMenuItem(string title, string description, Type targetType, string fontIcon, string[] uffWebServiceNames, bool isResp = false, string openUffWebPage = null)
        {
            Title = title;
            Description = description;
            TargetType = targetType;
            FontIcon = fontIcon;
            // The array is stored as passed, so a null argument stays null.
            UffWebServiceNames = uffWebServiceNames;
            IsResp = isResp;
            OpenUffWebPage = openUffWebPage;
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Type TargetType { get; set; }
        public string FontIcon { get; set; }
        public string[] UffWebServiceNames { get; set; }
        public bool IsResp { get; set; }
        public string OpenUffWebPage { get; set; }
    }
}
