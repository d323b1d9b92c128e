/*
 * Reads JSON text into JSONObject instances and object arrays using a StringTokenizer that returns
 * quoted strings and the symbols , { } [ ] : as separate tokens and skips whitespace. There are
 * two approaches. Parse and the internal ParseArray(string) first cut the text into raw name/value
 * or item strings by bracket depth, then type them through JSONObject.AddItem or addItemToList,
 * reparsing nested text. Parse2 and the public ParseArray instead pass one shared tokenizer
 * through the mutually recursive readObject and readArray, each of which consumes tokens through
 * its own closing bracket and returns. Only the streaming path reports each completed nested
 * object to the optional ReportProgressDelegate along with a slash-separated path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Utils.CSSParser;
using System.IO;

namespace Quaretix.InShop.Utils.JSON
{
    public static class JSONParser
    {
        /// <summary>
        /// Parses JSON file into JSONObject
        /// </summary>
        public static JSONObject ParseFromFile(string filePath)
        {
            // A missing file returns null. A read failure leaves the text empty, which makes
            // Parse2 throw ArgumentException.
            if (File.Exists(filePath))
            {
                string strJson = string.Empty;
                try { strJson = System.IO.File.ReadAllText(filePath); }
                catch { }
                return Parse2(strJson);
            }
            else return null;
        }
        /// <summary>
        /// Parsuje zadaný JSON řetězec do objektu třídy JSONObject.
        /// </summary>
        public static JSONObject Parse(string jsonText)
        {
            // Whitespace-only text is rejected before trimming. After both outer braces are cut
            // off, the rest goes to splitParts, and nested objects or arrays reach
            // JSONObject.AddItem as raw text.
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim())) throw new ArgumentException("jsonText cannot be empty");
            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("{") || !jsonText.EndsWith("}"))
                throw new JSONParseException("Opening or closing bracket missing");

            // Example: { "a": 1 } leaves the inner text "a": 1.
            string innerText = jsonText.Substring(1, jsonText.Length - 2).Trim();

            List<KeyValuePair<string, string>> Parts = splitParts(innerText);

            JSONObject json = new JSONObject();

            foreach (KeyValuePair<string, string> item in Parts)
            {
                json.AddItem(item.Key, item.Value);
            }
            return json;
        }
        /// <summary>
        /// Parses JSON text into JSONObject.
        /// </summary>
        public static JSONObject Parse2(string jsonText)
        {
            return Parse2(jsonText, null);
        }
        /// <summary>
        /// Parses JSON text into JSONObject.
        /// </summary>
        public static JSONObject Parse2(string jsonText, ReportProgressDelegate onProgress)
        {
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim()))
                throw new ArgumentException("jsonText cannot be empty");
            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("{") || !jsonText.EndsWith("}"))
                throw new JSONParseException("Opening or closing bracket missing");

            // Only the opening brace is cut off. The closing '}' must stay in the text because
            // readObject stops on that token; without it, readObject would reach EOF and throw
            // FormatException.
            string innerText = jsonText.Substring(1).Trim();

            StringTokenizer tokenizer = new StringTokenizer(innerText);
            tokenizer.QuoteString = true;
            // readObject and readArray expect ':' and the brackets as Symbol tokens and strings as
            // QuotedString tokens, which is what these settings produce.
            tokenizer.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            tokenizer.IgnoreWhiteSpace = true;
            tokenizer.IgnoreEscapeQuotationInQuoteString = true;

            // The root starts with an empty path, so nested paths look like "/name/child". The
            // root object itself is never reported to onProgress.
            JSONObject jsObj = readObject(tokenizer, string.Empty, onProgress);

            return jsObj;
        }
        /// <summary>
        /// Parses JSON text into Array of objects.
        /// </summary>
        public static Array ParseArray(string jsonText, ReportProgressDelegate onProgress)
        {
            if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(jsonText.Trim()))
                throw new ArgumentException("jsonText cannot be empty");
            jsonText = jsonText.Trim();
            if (!jsonText.StartsWith("[") || !jsonText.EndsWith("]"))
                throw new JSONParseException("Opening or closing bracket missing");

            // As in Parse2, only the opening bracket is cut off, so readArray can end on the final
            // ']'.
            string innerText = jsonText.Substring(1).Trim();

            StringTokenizer tokenizer = new StringTokenizer(innerText);
            tokenizer.QuoteString = true;
            tokenizer.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            tokenizer.IgnoreWhiteSpace = true;
            tokenizer.IgnoreEscapeQuotationInQuoteString = true;

            Array jsArr = readArray(tokenizer, string.Empty, onProgress);

            return jsArr;
        }

        /// <summary>
        /// Splits an object's inner text into (name, raw value) pairs without typing the values.
        /// Tokens before ':' form the name, and value tokens accumulate until a comma at the outer
        /// level. A '{' or '[' at the start of a value switches to copy mode, which appends every
        /// token verbatim and counts only that bracket kind, so inner commas stay in the value.
        /// Brackets inside quoted strings arrive as QuotedString tokens and are not counted.
        /// Example: "a":{"b":1},"c":3 gives ("a", {"b":1}) and ("c", 3).
        /// </summary>
        private static List<KeyValuePair<string, string>> splitParts(string text)
        {
            List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();

            StringTokenizer tokenizer = new StringTokenizer(text);
            tokenizer.QuoteString = true;
            tokenizer.SymbolChars = new char[] { ',', '{', '}', '[', ']', ':' };
            tokenizer.IgnoreWhiteSpace = true;
            tokenizer.IgnoreEscapeQuotationInQuoteString = true;

            bool isObjectValue=false;
            int depthObject = 0;
            bool isArrayValue=false;
            int depthArray = 0;

            bool reverseSolidus = false;

            Token token;
            bool isName=true;
            bool isValue = false;

            KeyValuePair<string, string> Item;

            string name = string.Empty;
            string value = string.Empty;

            while ((token = tokenizer.Next())!=null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    break;
                }
                if (isValue)//reading value
                {
                    if (isObjectValue)//is the value JSON object
                    {
                        value += token.Value;
                        if (token.Kind == TokenKind.Symbol)
                        {
                            if (token.Value == "}")
                            {
                                depthObject--;
                                if (depthObject == 0)
                                {
                                    isObjectValue = false;
                                }
                            }
                            else if (token.Value == "{") { depthObject++; }
                        }
                    }
                    else if (isArrayValue)//is value array
                    {
                        value += token.Value;
                        if (token.Kind == TokenKind.Symbol)
                        {
                            if (token.Value == "]")
                            {
                                depthArray--;
                                if (depthArray == 0)
                                {
                                    isArrayValue = false;
                                }
                            }
                            else if (token.Value == "[") { depthArray++; }
                        }
                    }
                    else if (reverseSolidus)
                    {
                        if (token.Value == "'") { value += "\""; reverseSolidus = false; }
                        else value += token.Value;
                    }
                    else
                    {
                        switch (token.Kind)
                        {
                            case TokenKind.Symbol:
                                switch (token.Value[0])
                                {
                                    case '{':
                                        // A bracket may only open a value. Text already collected
                                        // for the value makes it invalid and throws
                                        // JSONParseException.
                                        if (!string.IsNullOrEmpty(value)) throw new JSONParseException("Invalid char '{' in value " + value + " of property " + name);
                                        value = "{";
                                        isObjectValue = true;
                                        depthObject = 1;
                                        break;
                                    case '[':
                                        if (!string.IsNullOrEmpty(value)) throw new JSONParseException("Invalid char '[' in value " + value + " of property " + name);
                                        value = "[";
                                        isArrayValue = true;
                                        depthArray = 1;
                                        break;
                                    case ',':
                                        isValue = false;
                                        isName = true;
                                        // Surrounding quotes are stripped from the name only. A
                                        // quoted value keeps its quotes for AddItem.
                                        if (name != null && name.StartsWith("\"") && name.EndsWith("\""))
                                            name = name.Substring(1, name.Length - 2);
                                        Item = new KeyValuePair<string, string>(name, value);
                                        ret.Add(Item);
                                        name = string.Empty;
                                        value = string.Empty;
                                        break;
                                }
                                break;
                            default:
                                value += token.Value;
                                break;
                        }
                    }
                }
                else//reading variable name
                {
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == ":")
                        {
                            isName = false; isValue = true; value = string.Empty;
                        }
                        else name+=token.Value;
                    }
                    else name += token.Value;
                }
            }

            // The last pair has no trailing comma, so it is flushed here. An empty object produces
            // no pairs because the name stays empty.
            if (!string.IsNullOrEmpty(name))
            {
                if (name != null && name.StartsWith("\"") && name.EndsWith("\""))
                    name = name.Substring(1, name.Length - 2);
                Item = new KeyValuePair<string, string>(name, value);
                ret.Add(Item);
            }

            return ret;
        }
        /// <summary>
        /// Reads one object's members through its closing '}'; the caller has already consumed the
        /// '{'. Names must be QuotedString tokens. In value position, '{' and '[' recurse on the
        /// same tokenizer, and a quoted string is unescaped and marked complete. Other tokens are
        /// concatenated into strValue and typed by CastValue when the member ends at ',' or '}'.
        /// The resulting pairs keep their reading order.
        /// </summary>
        private static JSONObject readObject(StringTokenizer tokenizer, string parentPath, ReportProgressDelegate onProgress)
        {
            bool isObjectValue = false;
            int depthObject = 0;
            bool isArrayValue = false;
            int depthArray = 0;

            bool reverseSolidus = false;

            Token token=null;
            bool isName = true;
            bool isValue = false;

            KeyValuePair<string, object> Item;

            string name = string.Empty;
            string strValue = string.Empty;
            object value = null;
            JSONObject obj = null;
            List<KeyValuePair<string,object>> Items = new List<KeyValuePair<string, object>>();
            bool completeObject = false;
            bool ValueCompleted = false;
            // The '}' sets completeObject, so the loop exits before reading another token. That
            // leaves the tokenizer just past this object for the caller.
            while (!completeObject && (token=tokenizer.Next())!=null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    // Running out of text before '}' throws FormatException carrying the token's
                    // line and column.
                    throw new FormatException("Neočekávaný konec textu, chybí '}'. Řádek: "+
                        token.Line+", sloupec: "+token.Column);
                }
                if (isValue)//gettind value
                {
                    if (reverseSolidus)
                    {
                        if (token.Value == "'") { value += "\""; reverseSolidus = false; }
                        else { strValue+=token.Value; ValueCompleted = true; }
                    }
                    else
                        switch (token.Kind)
                        {
                            case TokenKind.Symbol:
                                switch (token.Value[0])
                                {
                                    case '{'://start of JSON object value
                                        // The child path is the parent path plus "/" plus the
                                        // current name, for example "/order" and items give
                                        // "/order/items".
                                        string path = parentPath + "/" + name;
                                        obj = readObject(tokenizer, path, onProgress);
                                        value = obj;
                                        // The object is reported only after it has been fully
                                        // read. An index of -1 marks it as a property value rather
                                        // than an array element.
                                        RaiseOnProgress(path, obj, -1, onProgress);
                                        // Setting value means neither ',' nor the end handling
                                        // will run CastValue on this member.
                                        strValue = "JSONObject";
                                        break;
                                    case '['://start of array value
                                        string path2 = parentPath + "/" + name;
                                        value = readArray(tokenizer, path2, onProgress);
                                        strValue = string.Empty;
                                        break;
                                    case '}'://end of JSON object
                                        // A '}' ends the object even while a value is pending.
                                        // That last member is stored after the loop.
                                        completeObject = true;
                                        break;
                                    case ','://next JSON property
                                        isValue = false;
                                        isName = true;
                                        if (name != null && name.StartsWith("\"") && name.EndsWith("\""))
                                            name = name.Substring(1, name.Length - 2);
                                        // A value is missing only if no quoted string, nested
                                        // object or nested array was read. Bare text such as 12 or
                                        // true is typed by CastValue, and an empty value, as in
                                        // "a":, throws with the comma's position.
                                        if(!ValueCompleted&&value==null)
                                        {
                                            if (!string.IsNullOrEmpty(strValue)) value = JSONObject.CastValue(strValue);
                                            else
                                                throw new FormatException("Neočekávaný znak ',', chybí hodnota vlastnosti " + name + ". Řádek: " +
                                                    token.Line + ", sloupec: " + token.Column);
                                        }
                                        Item = new KeyValuePair<string, object>(name, value);
                                        Items.Add(Item);
                                        name = string.Empty;
                                        // Resetting value to an empty string is harmless because
                                        // ':' sets it back to null before the next value is read.
                                        value = string.Empty;
                                        break;
                                    case '|':
                                        break;
                                }
                                break;
                            // Surrounding quotes are removed and escapes resolved. ValueCompleted
                            // then keeps CastValue away, so "12" in quotes stays a string.
                            case TokenKind.QuotedString:
                                strValue = token.Value;
                                if (!string.IsNullOrEmpty(strValue) && strValue.StartsWith("\"") && strValue.EndsWith("\""))
                                    strValue = strValue.Substring(1, strValue.Length - 2);
                                strValue = JSONObject.UnescapeCharacters(strValue);
                                value = strValue;
                                ValueCompleted = true;
                                break;
                            case TokenKind.EOL: break;
                            default:
                                strValue += token.Value;
                                break;
                        }
                }
                else//variable name
                {
                    // In name position only a quoted name, whitespace, line breaks, ':' or the '}'
                    // of an empty object are accepted; a bare name throws FormatException.
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == ":")
                        {
                            isName = false; isValue = true;
                            strValue = string.Empty;
                            value = null;
                            ValueCompleted = false;
                        }
                        else if (token.Value == "}" && string.IsNullOrEmpty(name) && Items.Count == 0)
                            completeObject = true;
                        else
                            throw new FormatException("Neočekávaný znak '" + token.Value + "', na řádku " + token.Line
                                + ", sloupec: " + token.Column + ". Je očekáván identifikátor v uvozovkách.");
                    }
                    else if (token.Kind == TokenKind.WhiteSpace || token.Kind == TokenKind.EOL) { }
                    else if(token.Kind==TokenKind.QuotedString) name = token.Value;
                    else 
                        throw new FormatException("Neočekávaný text '" + token.Value + "', na řádku " + token.Line
                            + ", sloupec: " + token.Column + ". Je očekáván identifikátor v uvozovkách.");
                }
            }

            // The member ended by '}' is flushed here using the same rules as at ','. Text that
            // ran out with a name but no value throws, and the line and column are included when a
            // last token exists.
            if (!string.IsNullOrEmpty(name))
            {
                if (name != null && name.StartsWith("\"") && name.EndsWith("\""))
                        name = name.Substring(1, name.Length - 2);
                if (!ValueCompleted && value == null)
                {
                    if (!string.IsNullOrEmpty(strValue)) value = JSONObject.CastValue(strValue);
                    else
                    {
                        if (token != null)
                        {
                            throw new FormatException("Neočekávaný konec objektu, chybí hodnota vlastnosti " + name + ". Řádek: " +
                                            token.Line + ", sloupec: " + token.Column);
                        }
                        else throw new FormatException("Neočekávaný konec objektu"); 
                    }
                }
                Item = new KeyValuePair<string, object>(name, value);
                Items.Add(Item);
            }

            obj = new JSONObject(Items);
            return obj;
        }

        /// <summary>
        /// Forwards to the callback only when one was supplied, so parsing works without progress
        /// reporting.
        /// </summary>
        private static void RaiseOnProgress(string path, JSONObject jsonObject, int index,ReportProgressDelegate onProgress)
        {
            if (onProgress != null)
            {
                onProgress(path, jsonObject, index);
            }
        }

        /// <summary>
        /// Reads array elements through the closing ']'; the caller has already consumed the '['.
        /// Unlike readObject, EOF ends the array quietly without throwing. A nested object or
        /// array, or a quoted string, becomes the element as is. Bare text is typed by CastValue
        /// when the element ends at ',' or ']'. Example: 1,"x",{...}] gives CastValue("1"), "x" and
        /// a JSONObject.
        /// </summary>
        private static Array readArray(StringTokenizer tokenizer, string parentPath, ReportProgressDelegate onProgress)
        {
            List<object> List = new List<object>();
            bool isObjectValue = true;
            int depthObject = 0;
            bool isArrayValue = true;
            int depthArray = 0;

            bool reverseSolidus = false;

            Token token;
            bool isName = true;
            bool isValue = false;

            KeyValuePair<string, string> Item;

            string name = string.Empty;
            object value = null;
            string strValue = string.Empty;
            bool completeObject = false;
            bool valueCompleted = false;
            while (!completeObject && (token=tokenizer.Next())!=null)
            {
                if (token.Kind == TokenKind.EOF)
                {
                    break;
                }
                if (reverseSolidus)
                {
                    if (token.Value == "'") { strValue += "\""; reverseSolidus = false; }
                    else { strValue += token.Value; valueCompleted = true; }
                }
                else
                    switch (token.Kind)
                    {
                        case TokenKind.Symbol:
                            switch (token.Value[0])
                            {
                                case '{':

                                    string path = parentPath + "/[]";
                                    JSONObject obj = readObject(tokenizer, path, onProgress);
                                    value = obj;
                                    // The report uses the array's own path, not the "/[]" path
                                    // given to the nested reader. The index is List.Count because
                                    // the element has not been added yet, so the first object
                                    // reports 0.
                                    RaiseOnProgress(parentPath, obj, List.Count, onProgress);
                                    break;
                                case '[':
                                    value = readArray(tokenizer, parentPath + "/[]", onProgress);
                                    break;
                                case ']':
                                    completeObject = true;
                                    break;
                                case ',':
                                    isValue = false;
                                    // A comma with nothing before it adds null, so [1,,2] gives
                                    // three elements with null in the middle.
                                    if (value == null)
                                    {
                                        if (valueCompleted) value = strValue;
                                        else if(!string.IsNullOrEmpty(strValue)) value = JSONObject.CastValue(strValue);
                                    }
                                    List.Add(value);
                                    name = string.Empty;
                                    value = null;
                                    strValue = string.Empty;
                                    valueCompleted = false;
                                    break;
                                case '\\':
                                    break;
                            }
                            break;
                        case TokenKind.QuotedString:
                            valueCompleted = true;
                            strValue = token.Value;
                            if (!string.IsNullOrEmpty(strValue) && strValue.StartsWith("\"") && strValue.EndsWith("\""))
                                strValue = strValue.Substring(1, strValue.Length - 2);
                            strValue = JSONObject.UnescapeCharacters(strValue);
                            value = strValue;
                            break;
                        default:
                            strValue += token.Value;
                            break;
                    }
            }
            
            // The last element has no trailing comma and is added here. For [] and for a trailing
            // comma, as in [1,], nothing is pending, so no extra element is added.
            if(value != null || !string.IsNullOrEmpty(strValue))
            {
                if (value == null && !string.IsNullOrEmpty(strValue))
                {
                    if (valueCompleted) value = strValue;
                    else value = JSONObject.CastValue(strValue);
                }
                List.Add(value);
            }

            return List.ToArray();
        }
        /// <summary>
        /// Splits raw array content, without its outer brackets, into item strings at commas at the
        /// outer level. A '{' or '[' at an item's start switches to copy mode with depth counting,
        /// as in splitParts, so nested commas stay inside the item. Each item string is then typed
        /// by addItemToList.
        /// </summary>
        internal static object[] ParseArray(string text)
        {
            List<object> List = new List<object>();

            StringTokenizer tokenizer = new StringTokenizer(text);
            tokenizer.IgnoreEscapeQuotationInQuoteString = true;

            Token token;
            string value = string.Empty;
            bool isObjectValue = false;
            bool isArrayValue = false;
            bool reverseSolidus = false;
            int depthObject = 0;
            int depthArray = 0;

            while ((token = tokenizer.Next())!=null && token.Kind!=TokenKind.EOF)
            {
                if (isObjectValue)
                {
                    value += token.Value;
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == "}")
                        {
                            depthObject--;
                            if (depthObject == 0)
                            {
                                isObjectValue = false;
                            }
                        }
                        else if (token.Value == "{") { depthObject++; }
                    }
                }
                else if (isArrayValue)
                {
                    value += token.Value;
                    if (token.Kind == TokenKind.Symbol)
                    {
                        if (token.Value == "]")
                        {
                            depthArray--;
                            if (depthArray == 0)
                            {
                                isArrayValue = false;
                            }
                        }
                        else if (token.Value == "[") { depthArray++; }
                    }
                }
                else if (reverseSolidus)
                {
                    if (token.Value == "'") { value += "\""; reverseSolidus = false; }
                    else value += token.Value;
                }
                else
                {
                    if (token.Kind == TokenKind.Symbol)
                    {
                        switch (token.Value[0])
                        {
                            case '{':
                                if (!string.IsNullOrEmpty(value)) throw new JSONParseException("Invalid char '{' in array item " + value);
                                value = "{"; isObjectValue = true; depthObject = 1;
                                break;
                            case '[':
                                if (!string.IsNullOrEmpty(value)) throw new JSONParseException("Invalid char '[' in array item " + value);
                                value = "["; isArrayValue = true; depthArray = 1;
                                break;
                            // A single quote opening an item starts a single-quoted value. The
                            // item text is given a leading double quote, and the closing single
                            // quote is appended as a double quote, so 'abc' becomes "abc".
                            case '\'':
                                if (!string.IsNullOrEmpty(value)) throw new JSONParseException("Invalid char \"'\" in array item " + value);
                                reverseSolidus = true; value = "\"";
                                break;
                            case ',':
                                // An empty item between two commas is still passed to
                                // addItemToList as an empty string.
                                addItemToList(List, value);
                                value = string.Empty;
                                break;
                        }
                    }
                    else value += token.Value;
                }
            }

            // Only a non-empty final item is added, so empty content or a trailing comma adds
            // nothing at the end.
            if(!string.IsNullOrEmpty(value)) addItemToList(List,value);

            return List.ToArray();
        }

        /// <summary>
        /// Chooses the conversion by the item's first and last characters. Braces are parsed by
        /// Parse into a JSONObject. Brackets are stripped and the contents parsed recursively by
        /// ParseArray into object[], so [1,[2]] becomes an array whose second element is itself an
        /// array. Anything else goes to CastValue.
        /// </summary>
        private static void addItemToList(List<object> List,string item)
        {
            if(item != null && item.StartsWith("{") && item.EndsWith("}"))
            {
                JSONObject itemObj = Parse(item);
                List.Add(itemObj);
            }
            else if(item != null && item.StartsWith("[") && item.EndsWith("]"))
            {
                string items = item.Substring(1, item.Length - 2);
                object[] sublist =ParseArray(items);
                List.Add(sublist);
            }
            else
            {
                object value = JSONObject.CastValue(item);
                List.Add(value);
            }
        }

        /// <summary>
        /// The callback receives the path of the containing member or array, the object just
        /// completed, and its array index, or -1 when the object is a property value.
        /// </summary>
        public delegate void ReportProgressDelegate(string path, JSONObject parsedObject, int index);
    }

}
