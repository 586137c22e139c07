/*
 * Supplies the start and end delimiter pairs for HTML comments and ASP-style server tags as Entity
 * objects, each holding an opening and a closing string.
 */
using System.Collections.Generic;
using Sylara.CodeHilighter.Engine.SyntaxHighlighting;

namespace Sylara.CodeHilighter.Engine.PageParser
{
    public class ServerSource
    {
        /// <summary>
        /// Diffenernt metaChars used for ASP/ASP.NET
        /// </summary>
        public static List<Entity> MetaTags
        {
            get
            {
                // A new list is built on every read, so a caller can change it without affecting
                // later reads; the bare "<%" comes last, after the longer openers that begin with
                // it.
                return new List<Entity>()
                {
                    { new Entity( "<!--", "-->") } ,
                    { new Entity( @"<%#", @"%>" ) } ,
                    { new Entity( @"<%=", @"%>" ) } ,
                    { new Entity( @"<%$", @"%>" ) } ,
                    { new Entity( @"<%@",@"%>" ) } ,
                    { new Entity( @"<%", @"%>" ) } ,                                
                 };
            }
        }       
    }
}
