/*
 * Provides the English interface texts as one static array indexed by numeric string ID, so the
 * text for ID n is the element at position n. Only IDs that have a text carry content, and every
 * other position holds an empty string. Trailing comments mark every tenth index, and rows of ten
 * empty strings fill unused blocks so that the numbering stays aligned.
 */
namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// English texts read by number (GetString(int)); the index is the string ID. The texts were not part
  /// of the first commit: each was written from the call site that reads it; an ID no call site
  /// describes stays empty.
  /// </summary>
  public class EngStringTable
  {
    /// <summary>
    /// Position is identity: inserting or removing one entry shifts the ID of every later text, so
    /// a change must replace an element in place. For example, "OK" stays at 10 and "Cancel" at 13
    /// only because empty strings hold 11 and 12. The last element is index 6016, so the length is
    /// 6017, and direct indexing beyond it throws IndexOutOfRangeException. A text can repeat under
    /// several IDs, such as "Yes" at 318, 681, 1150 and 1325, and each copy is edited separately.
    /// Entries with {0} or {1} are composite format strings, and 823 is a custom date-time pattern.
    /// </summary>
    public static readonly string[] strings = {
      "Error", // 0
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "OK", // 10
      "",
      "",
      "Cancel",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 20
      "", "", "", "", "", "", "", "", "", "", // 30
      "", "", "", "", "", "", "", "", "", "", // 40
      "", "", "", "", "", "", "", "", "", "", // 50
      "", // 60
      "",
      "",
      "",
      "",
      "",
      "You do not have sufficient rights for this item.",
      "Insufficient rights",
      "The data has been changed. Do you want to save the changes?",
      "Save changes",
      "Delete", // 70
      "Do you really want to delete the selected items?",
      "",
      "(not set)",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 80
      "", "", "", "", "", "", "", "", "", "", // 90
      "Customers", // 100
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 110
      "", "", "", "", "", "", "", "", "", "", // 120
      "", "", "", "", "", "", "", "", "", "", // 130
      "", "", "", "", "", "", "", "", "", "", // 140
      "", "", "", "", "", "", "", "", "", "", // 150
      "", // 160
      "",
      "",
      "&Save",
      "",
      "",
      "",
      "",
      "",
      "",
      "Refresh", // 170
      "Edit grid columns",
      "Activate filter",
      "Deactivate filter",
      "(no filter)",
      "Edit filter",
      "Add filter",
      "Name filter",
      "Filters",
      "",
      "Show all", // 180
      "Show records starting with \"{0}\"",
      "",
      "",
      "",
      "",
      "Delete language version",
      "",
      "Do you really want to delete \"{0}\"?",
      "Delete filter",
      "Do you really want to delete the filter \"{0}\"?", // 190
      "Delete filter",
      "",
      "",
      "Export data",
      "",
      "",
      "",
      "",
      "",
      "", // 200
      "",
      "",
      "The changes have not been saved. Do you want to save them?",
      "Record changed",
      "The record has meanwhile been changed by another user. Do you want to overwrite it with your changes anyway?",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 210
      "", // 220
      "",
      "",
      "",
      "",
      "New customer",
      "Edit customer",
      "",
      "Add",
      "Person",
      "Company", // 230
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 240
      "", // 250
      "Edit",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "List",
      "", // 260
      "",
      "",
      "",
      "",
      "",
      "",
      "Error",
      "",
      "",
      "", // 270
      "",
      "",
      "",
      "",
      "Countries",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 280
      "", // 290
      "Languages",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Currencies", // 300
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 310
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Yes",
      "No",
      "", "", "", "", "", "", "", "", "", "", // 320
      "Suppliers", // 330
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 340
      "Manufacturers", // 350
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 360
      "", "", "", "", "", "", "", "", "", "", // 370
      "", "", "", "", "", "", "", "", "", "", // 380
      "VAT rates", // 390
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 400
      "Customer groups", // 410
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 420
      "", "", "", "", "", "", "", "", "", "", // 430
      "", "", "", "", "", "", "", "", "", "", // 440
      "", "", "", "", "", "", "", "", "", "", // 450
      "", "", "", "", "", "", "", "", "", "", // 460
      "", "", "", "", "", "", "", "", "", "", // 470
      "", // 480
      "",
      "New order",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 490
      "", // 500
      "",
      "",
      "",
      "",
      "Product catalogue",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 510
      "", // 520
      "",
      "",
      "",
      "",
      "",
      "Deleting selected items...",
      "Loading items...",
      "The name for the language \"{0}\" is not filled in.",
      "",
      "", "", "", "", "", "", "", "", "", "", // 530
      "", "", "", "", "", "", "", "", "", "", // 540
      "", "", "", "", "", "", "", "", "", "", // 550
      "", "", "", "", "", "", "", "", "", "", // 560
      "", "", "", "", "", "", "", "", "", "", // 570
      "", "", "", "", "", "", "", "", "", "", // 580
      "Delivery methods", // 590
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 600
      "", "", "", "", "", "", "", "", "", "", // 610
      "", // 620
      "",
      "",
      "and more",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 630
      "", "", "", "", "", "", "", "", "", "", // 640
      "", "", "", "", "", "", "", "", "", "", // 650
      "", "", "", "", "", "", "", "", "", "", // 660
      "Special offer", // 670
      "New",
      "Hidden",
      "Out of stock",
      "In preparation",
      "Price hidden",
      "Sale",
      "Sale forbidden",
      "",
      "",
      "", // 680
      "Yes",
      "No",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 690
      "&Categories",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 700
      "", "", "", "", "", "", "", "", "", "", // 710
      "", // 720
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Loading...",
      "",
      "", // 730
      "",
      "",
      "",
      "Sign #1",
      "",
      "",
      "",
      "",
      "",
      "", // 740
      "",
      "",
      "",
      "",
      "New product",
      "Edit product",
      "",
      "",
      "",
      "", // 750
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Buying price list",
      "End price list",
      "Recommended price list", // 760
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 770
      "",
      "",
      "",
      "",
      "Use default value",
      "Value",
      "",
      "",
      "",
      "", // 780
      "",
      "",
      "",
      "",
      "Product properties",
      "Property groups",
      "Properties",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 790
      "", "", "", "", "", "", "", "", "", "", // 800
      "", // 810
      "",
      "Property name",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 820
      "",
      "",
      "M/d/yyyy h:mm tt",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 830
      "", // 840
      "",
      "",
      "",
      "Add",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 850
      "Add price list", // 860
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 870
      "",
      "",
      "",
      "",
      "",
      "",
      "Component groups",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 880
      "", // 890
      "",
      "",
      "Price lists",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 900
      "", "", "", "", "", "", "", "", "", "", // 910
      "", "", "", "", "", "", "", "", "", "", // 920
      "Tip", // 930
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 940
      "Payment methods", // 950
      "Select payment method",
      "",
      "",
      "",
      "",
      "",
      "",
      "Enabled",
      "Disabled",
      "", // 960
      "Payment methods",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 970
      "", "", "", "", "", "", "", "", "", "", // 980
      "", "", "", "", "", "", "", "", "", "", // 990
      "", // 1000
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Test mode",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1010
      "", "", "", "", "", "", "", "", "", "", // 1020
      "", "", "", "", "", "", "", "", "", "", // 1030
      "", "", "", "", "", "", "", "", "", "", // 1040
      "", "", "", "", "", "", "", "", "", "", // 1050
      "", "", "", "", "", "", "", "", "", "", // 1060
      "", "", "", "", "", "", "", "", "", "", // 1070
      "", "", "", "", "", "", "", "", "", "", // 1080
      "", "", "", "", "", "", "", "", "", "", // 1090
      "", "", "", "", "", "", "", "", "", "", // 1100
      "", "", "", "", "", "", "", "", "", "", // 1110
      "", // 1120
      "",
      "",
      "",
      "",
      "Text value for the selected language version and profile",
      "Edit text",
      "Structure",
      "Profile",
      "Texts",
      "Texts", // 1130
      "Text editing",
      "Default text",
      "Use own text",
      "",
      "",
      "Name",
      "Catalogue number",
      "Pieces",
      "Price/pc",
      "Price/pc incl. VAT", // 1140
      "VAT",
      "Total",
      "Total incl. VAT",
      "Property",
      "Value",
      "Tag properties",
      "",
      "Parameters:",
      "Parameters of the selected group",
      "Yes", // 1150
      "No",
      "",
      "",
      "",
      "",
      "",
      "",
      "Default",
      "Left",
      "Right", // 1160
      "Top",
      "Bottom",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1170
      "Login",
      "Password",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1180
      "", // 1190
      "",
      "",
      "",
      "",
      "",
      "",
      "Add text",
      "Delete text",
      "Add text",
      "Text identifier", // 1200
      "Enter the identifier of the new text.",
      "User text {0}",
      "New text",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1210
      "",
      "",
      "",
      "",
      "",
      "",
      "Synchronize {0}",
      "Synchronize {0} with the server",
      "Send and receive {0} changes",
      "Send {0} changes to the server", // 1220
      "Send {0} to the server",
      "Download {0} changes from the server",
      "Download {0} from the server",
      "catalogue",
      "customers",
      "orders",
      "settings",
      "layout",
      "the whole catalogue",
      "all customers", // 1230
      "all orders",
      "all settings",
      "the whole layout",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1240
      "",
      "Description",
      "Downloading file...",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1250
      "", "", "", "", "", "", "", "", "", "", // 1260
      "", "", "", "", "", "", "", "", "", "", // 1270
      "", "", "", "", "", "", "", "", "", "", // 1280
      "", "", "", "", "", "", "", "", "", "", // 1290
      "", // 1300
      "Orders",
      "Select order",
      "Orders",
      "Order number:",
      "Created:",
      "Accepted:",
      "Executed:",
      "",
      "",
      "", // 1310
      "",
      "",
      "",
      "",
      "",
      "",
      "Accepted",
      "Awaiting customer reaction",
      "Finished",
      "Issued", // 1320
      "Partially executed",
      "Shipped",
      "Cancelled",
      "Processing",
      "Yes",
      "No",
      "Parameters",
      "",
      "",
      "", // 1330
      "State:",
      "Cancellation requested",
      "Accounted",
      "Invoice address",
      "Delivery address",
      "",
      "",
      "",
      "",
      "", // 1340
      "",
      "Payment method:",
      "Price (incl. VAT):",
      "Price (excl. VAT):",
      "VAT rate:",
      "",
      "",
      "",
      "",
      "Delivery price (incl. VAT):", // 1350
      "Delivery price (excl. VAT):",
      "",
      "",
      "",
      "",
      "",
      "",
      "Sent",
      "Accepted",
      "Cancelled", // 1360
      "Refused",
      "Finished",
      "Paid",
      "Unknown",
      "",
      "",
      "Delivery",
      "Delivery method:",
      "State:",
      "", // 1370
      "",
      "Postage:",
      "Packing:",
      "Price (incl. VAT):",
      "Price (excl. VAT):",
      "VAT rate:",
      "Price (incl. VAT):",
      "Price (excl. VAT):",
      "Order handler",
      "", "", "", "", "", "", "", "", "", "", // 1380
      "", // 1390
      "",
      "",
      "",
      "Price",
      "Total price (incl. VAT):",
      "Total price (excl. VAT):",
      "Goods price (incl. VAT):",
      "Goods price (excl. VAT):",
      "Payment",
      "Document issue date:", // 1400
      "Payment received on:",
      "Variable symbol:",
      "Payment state:",
      "Order",
      "Products",
      "Not defined",
      "On the road",
      "Delivered",
      "Dispatched",
      "Edit order", // 1410
      "Waiting to be sent",
      "Waiting for dispatch",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1420
      "", "", "", "", "", "", "", "", "", "", // 1430
      "", // 1440
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Delete customer",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1450
      "", "", "", "", "", "", "", "", "", "", // 1460
      "", "", "", "", "", "", "", "", "", "", // 1470
      "", "", "", "", "", "", "", "", "", "", // 1480
      "", "", "", "", "", "", "", "", "", "", // 1490
      "", // 1500
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Text name",
      "Text identifier", // 1510
      "The text name is not filled in.",
      "Error",
      "The text identifier is not filled in.",
      "A text with the identifier \"{0}\" already exists.",
      "Text identifier (already exists!)",
      "Text identifier (must be filled in!)",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1520
      "", "", "", "", "", "", "", "", "", "", // 1530
      "", "", "", "", "", "", "", "", "", "", // 1540
      "", "", "", "", "", "", "", "", "", "", // 1550
      "", "", "", "", "", "", "", "", "", "", // 1560
      "", "", "", "", "", "", "", "", "", "", // 1570
      "", "", "", "", "", "", "", "", "", "", // 1580
      "", "", "", "", "", "", "", "", "", "", // 1590
      "", "", "", "", "", "", "", "", "", "", // 1600
      "", // 1610
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Price calculation",
      "Order settings",
      "Default country for VAT calculation", // 1620
      "Calculate from the buying price",
      "Calculate from the recommended end price",
      "Basic margin (+ surcharge / - discount in %)",
      "Basic margin (+ surcharge / - discount in %)",
      "…",
      "VAT",
      "Surcharges and discounts",
      "Rounding",
      "Basic price rounding method",
      "Rounding mask", // 1630
      "How discounts are applied to components",
      "Order number creation",
      "",
      "",
      "",
      "",
      "",
      "Basic settings",
      "Period during which an order can be cancelled (in days)",
      "Order price rounding mask", // 1640
      "Apply no discounts",
      "Sum of discounts",
      "Higher of the discounts",
      "Lower of the discounts",
      "Minimum margin if the price drops below the buying price",
      "Up",
      "Down",
      "Mathematically",
      "Check the price against the buying price",
      "", // 1650
      "",
      "",
      "",
      "",
      "",
      "Basic order price rounding method",
      "",
      "",
      "",
      "", // 1660
      "",
      "Welcome to Quaretix InShop Manager",
      "This wizard guides you through the first setup of the program. Click Next to continue.",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1670
      "",
      "",
      "Searching for SQL servers on the network. Please wait...",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1680
      "",
      "",
      "",
      "Enter the name of the SQL Server instance to install",
      "Enter the administrator password for the new instance",
      "Click Next to start installing a new instance of SQL Server 2005 Express Edition with the selected parameters.",
      "",
      "",
      "",
      "", // 1690
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Installing SQL Server...",
      "SQL Server installation", // 1700
      "The SQL Server installation failed: {0}",
      "",
      "",
      "",
      "",
      "Weak password",
      "The password is not strong enough. It must have at least 8 characters and contain at least three of these groups: upper-case letters, lower-case letters, digits, special characters.",
      "Waiting for SQL Server to start...",
      "",
      "Minimum requirements", // 1710
      "Internet Explorer 6.0 SP1 or later is required.",
      "The computer does not have enough memory (at least 192 MB is required).",
      "The computer's processor is slower than the recommended 500 MHz. Do you want to continue anyway?",
      "The computer's processor is slower than the required 1 GHz.",
      "There is not enough free disk space (at least 600 MB is required).",
      "Checking the minimum system requirements...",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1720
      "Pre-orders (enquiries)", // 1730
      "Save the order as an enquiry if it contains products that are out of stock",
      "Save the order as an enquiry if it contains products flagged 'In preparation'",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1740
      "", "", "", "", "", "", "", "", "", "", // 1750
      "", "", "", "", "", "", "", "", "", "", // 1760
      "", // 1770
      "",
      "Print",
      "Order list",
      "Order",
      "",
      "",
      "",
      "",
      "Orders",
      "Page", // 1780
      "Customer list",
      "Customers",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1790
      "",
      "",
      "",
      "",
      "",
      "Customer address labels",
      "Labels, page",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1800
      "Optional fields", // 1810
      "",
      "",
      "",
      "",
      "",
      "Change state",
      "Changing the order states...",
      "Order state change",
      "Order {0} in the state \"{1}\" cannot be moved to the state \"{2}\".\nFrom this state it can be moved to:",
      "\n - {0}", // 1820
      "Restore the original value",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 1830
      "",
      "",
      "",
      "",
      "InShop_{0}.{1}",
      "",
      "Shop backup of {0} {1}",
      "",
      "",
      "", // 1840
      "",
      "Database backup error",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1850
      "", "", "", "", "", "", "", "", "", "", // 1860
      "Finished...", // 1870
      "",
      "",
      "",
      "",
      "The backup cannot be moved",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1880
      "", "", "", "", "", "", "", "", "", "", // 1890
      "", "", "", "", "", "", "", "", "", "", // 1900
      "", "", "", "", "", "", "", "", "", "", // 1910
      "", // 1920
      "",
      "",
      "",
      "",
      "",
      "Order {0} has already been executed; its state can no longer be changed.",
      "This is a pre-order",
      "Insert",
      "into the order number",
      "Remove the selected element", // 1930
      "Mask",
      "Element settings",
      "Preview",
      "Custom text",
      "Date and time",
      "Customer number",
      "Order sequence number",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1940
      "", // 1950
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Cannot be executed",
      "Invalid order number mask",
      "The order number mask must contain the order sequence number.", // 1960
      "The sequence number in the order number mask must be numbered.",
      "The random number in the order number mask must have its number of digits set.",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 1970
      "", "", "", "", "", "", "", "", "", "", // 1980
      "", "", "", "", "", "", "", "", "", "", // 1990
      "", "", "", "", "", "", "", "", "", "", // 2000
      "", "", "", "", "", "", "", "", "", "", // 2010
      "", // 2020
      "",
      "",
      "",
      "",
      "",
      "Notes",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2030
      "", "", "", "", "", "", "", "", "", "", // 2040
      "", "", "", "", "", "", "", "", "", "", // 2050
      "", "", "", "", "", "", "", "", "", "", // 2060
      "", "", "", "", "", "", "", "", "", "", // 2070
      "", "", "", "", "", "", "", "", "", "", // 2080
      "", "", "", "", "", "", "", "", "", "", // 2090
      "", "", "", "", "", "", "", "", "", "", // 2100
      "", "", "", "", "", "", "", "", "", "", // 2110
      "", "", "", "", "", "", "", "", "", "", // 2120
      "", // 2130
      "",
      "",
      "",
      "",
      "",
      "",
      "Newsletter",
      "",
      "This record is built into the system and cannot be deleted.",
      "Built-in record", // 2140
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Change currency", // 2150
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 2160
      "",
      "",
      "",
      "",
      "Newsletter",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2170
      "", "", "", "", "", "", "", "", "", "", // 2180
      "", // 2190
      "Sending news messages to the shop's customers.",
      "Sending",
      "Settings",
      "State of the previous sending",
      "Date:",
      "State:",
      "Messages sent",
      "Messages not sent",
      "Text of the previous message",
      "Complete the sending", // 2200
      "Sending a new news message",
      "Show a preview before sending",
      "Send the message",
      "Not completed",
      "Completed",
      "Message sending is already running.",
      "The sending ended in an unknown state.",
      "The sending was completed successfully.",
      "The sending was aborted.",
      "The sending failed.", // 2210
      "Newsletter",
      "",
      "",
      "",
      "Do not apply discounts with customers' individual price lists",
      "Do not apply discounts with customers' price groups",
      "Discount application",
      "Highest discount",
      "Sum of discounts",
      "Special discount priority", // 2220
      "Highest discount",
      "Nearest discount",
      "Discount by priority",
      "default",
      "calculated",
      "",
      "",
      "",
      "",
      "", // 2230
      "",
      "Order settings",
      "Order and payment settings",
      "",
      "",
      "Merchant texts",
      "Navigation texts",
      "System texts",
      "All texts",
      "", // 2240
      "",
      "",
      "",
      "Own text {0}",
      "Own number {0}",
      "Own date {0}",
      "",
      "Shipping code",
      "",
      "", // 2250
      "Search:",
      "",
      "Search",
      "The end of the list \"{0}\" was reached. Do you want to continue searching from the beginning?",
      "The text \"{0}\" was not found.",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2260
      "", // 2270
      "",
      "",
      "",
      "I want to create a new data store (recommended)",
      "I want to connect to an existing data store (I have used Quaretix inShop Manager before)",
      "",
      "",
      "",
      "",
      "", // 2280
      "",
      "Backup error",
      "",
      "",
      "",
      "",
      "",
      "Data store name",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2290
      "", "", "", "", "", "", "", "", "", "", // 2300
      "", "", "", "", "", "", "", "", "", "", // 2310
      "", "", "", "", "", "", "", "", "", "", // 2320
      "", // 2330
      "",
      "",
      "",
      "",
      "",
      "",
      "Record",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2340
      "", // 2350
      "",
      "",
      "",
      "",
      "",
      "Accounts",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2360
      "Default value", // 2370
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2380
      "The protocol was sent successfully.", // 2390
      "The protocol could not be sent ({0}).",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 2400
      "The account cannot be deleted",
      "The account \"{0}\" cannot be deleted because it has orders.",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Choose the price list the prices will be imported into", // 2410
      "Choose the currency the imported prices are given in",
      "Price import details",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2420
      "", "", "", "", "", "", "", "", "", "", // 2430
      "", "", "", "", "", "", "", "", "", "", // 2440
      "", "", "", "", "", "", "", "", "", "", // 2450
      "", "", "", "", "", "", "", "", "", "", // 2460
      "", "", "", "", "", "", "", "", "", "", // 2470
      "", "", "", "", "", "", "", "", "", "", // 2480
      "", "", "", "", "", "", "", "", "", "", // 2490
      "", // 2500
      "",
      "",
      "",
      "",
      "",
      "",
      "Extra charges",
      "Special extra charges in the order",
      "without VAT",
      "with VAT", // 2510
      "Basic",
      "Description",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2520
      "", // 2530
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Mark as changed",
      "Delete selected items",
      "Add a new item", // 2540
      "",
      "",
      "",
      "Fill the column \"{0}\" with \"{1}\"",
      "Filling in values...",
      "The value was filled in {0} records; {1} records already had it.",
      "Mass change",
      "The mass change could not be made.",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2550
      "", // 2560
      "",
      "",
      "",
      "Contact address",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2570
      "", // 2580
      "",
      "",
      "",
      "",
      "",
      "Fill the column \"{0}\" with \"{1}\", overwriting",
      "Mass replace",
      "Mass replace",
      "Mass replace is not allowed in the column \"{0}\".",
      "", "", "", "", "", "", "", "", "", "", // 2590
      "", "", "", "", "", "", "", "", "", "", // 2600
      "", // 2610
      "Category start page",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Standard category start page",
      "Custom category start page", // 2620
      "Make the data store available to other users of this computer",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2630
      "", // 2640
      "",
      "The shop profile has been changed. Do you want to save the changes?",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2650
      "", "", "", "", "", "", "", "", "", "", // 2660
      "Using a custom template...", // 2670
      "Export all records",
      "Export records by filter",
      "Filter selection",
      "Edit filter",
      "Add filter",
      "",
      "",
      "",
      "",
      "ComGate payment gateway", // 2680
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2690
      "", "", "", "", "", "", "", "", "", "", // 2700
      "", "", "", "", "", "", "", "", "", "", // 2710
      "", "", "", "", "", "", "", "", "", "", // 2720
      "", "", "", "", "", "", "", "", "", "", // 2730
      "Unsorted view", // 2740
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2750
      "", "", "", "", "", "", "", "", "", "", // 2760
      "", "", "", "", "", "", "", "", "", "", // 2770
      "", "", "", "", "", "", "", "", "", "", // 2780
      "", // 2790
      "",
      "",
      "",
      "",
      "Select an export schema",
      "Save",
      "Save as...",
      "Delete",
      "Field:",
      "Name in the document:", // 2800
      "Description:",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2810
      "", "", "", "", "", "", "", "", "", "", // 2820
      "", "", "", "", "", "", "", "", "", "", // 2830
      "", // 2840
      "",
      "",
      "",
      "",
      "",
      "",
      "Edit",
      "Load from file",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2850
      "", "", "", "", "", "", "", "", "", "", // 2860
      "", "", "", "", "", "", "", "", "", "", // 2870
      "", "", "", "", "", "", "", "", "", "", // 2880
      "", "", "", "", "", "", "", "", "", "", // 2890
      "", // 2900
      "",
      "",
      "",
      "",
      "Export",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2910
      "", // 2920
      "",
      "",
      "",
      "Export...",
      "Import...",
      "Import texts from XML",
      "Import texts from a text file",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2930
      "", // 2940
      "",
      "",
      "",
      "",
      "",
      "",
      "The payment method \"{0}\" cannot be deleted because at least one payment method must stay enabled.",
      "Exchange rate",
      "",
      "", "", "", "", "", "", "", "", "", "", // 2950
      "", "", "", "", "", "", "", "", "", "", // 2960
      "", "", "", "", "", "", "", "", "", "", // 2970
      "", "", "", "", "", "", "", "", "", "", // 2980
      "", // 2990
      "",
      "",
      "",
      "Do you really want to send a new news message?",
      "Send message",
      "Test sending",
      "Do you really want to send a test message?",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3000
      "", "", "", "", "", "", "", "", "", "", // 3010
      "", "", "", "", "", "", "", "", "", "", // 3020
      "", "", "", "", "", "", "", "", "", "", // 3030
      "", "", "", "", "", "", "", "", "", "", // 3040
      "Loyalty program", // 3050
      "Suspend the points account",
      "Activate the loyalty program",
      "Credit points",
      "Set values",
      "Points account state",
      "Default",
      "Active",
      "Disabled",
      "Suspended",
      "Points account state", // 3060
      "Do you really want to set the default points account state for the selected accounts?",
      "Do you really want to activate the points account of the selected accounts?",
      "Do you really want to suspend the points account of the selected accounts?",
      "Do you really want to disable the points account of the selected accounts?",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3070
      "", "", "", "", "", "", "", "", "", "", // 3080
      "", "", "", "", "", "", "", "", "", "", // 3090
      "", "", "", "", "", "", "", "", "", "", // 3100
      "", "", "", "", "", "", "", "", "", "", // 3110
      "", // 3120
      "",
      "",
      "",
      "",
      "Save",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3130
      "", "", "", "", "", "", "", "", "", "", // 3140
      "", "", "", "", "", "", "", "", "", "", // 3150
      "", "", "", "", "", "", "", "", "", "", // 3160
      "", "", "", "", "", "", "", "", "", "", // 3170
      "", "", "", "", "", "", "", "", "", "", // 3180
      "", "", "", "", "", "", "", "", "", "", // 3190
      "", "", "", "", "", "", "", "", "", "", // 3200
      "", "", "", "", "", "", "", "", "", "", // 3210
      "", "", "", "", "", "", "", "", "", "", // 3220
      "", // 3230
      "",
      "News for unregistered customers",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3240
      "", // 3250
      "",
      "",
      "",
      "",
      "",
      "",
      "Personalise prices by the customer's price group",
      "Send to all subscribed customers",
      "Send only to customers in the selected groups",
      "Sending history", // 3260
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3270
      "", "", "", "", "", "", "", "", "", "", // 3280
      "", "", "", "", "", "", "", "", "", "", // 3290
      "", "", "", "", "", "", "", "", "", "", // 3300
      "", "", "", "", "", "", "", "", "", "", // 3310
      "", "", "", "", "", "", "", "", "", "", // 3320
      "", "", "", "", "", "", "", "", "", "", // 3330
      "", "", "", "", "", "", "", "", "", "", // 3340
      "", "", "", "", "", "", "", "", "", "", // 3350
      "", "", "", "", "", "", "", "", "", "", // 3360
      "", "", "", "", "", "", "", "", "", "", // 3370
      "", "", "", "", "", "", "", "", "", "", // 3380
      "", "", "", "", "", "", "", "", "", "", // 3390
      "", "", "", "", "", "", "", "", "", "", // 3400
      "", "", "", "", "", "", "", "", "", "", // 3410
      "", "", "", "", "", "", "", "", "", "", // 3420
      "", "", "", "", "", "", "", "", "", "", // 3430
      "", "", "", "", "", "", "", "", "", "", // 3440
      "", "", "", "", "", "", "", "", "", "", // 3450
      "", "", "", "", "", "", "", "", "", "", // 3460
      "", "", "", "", "", "", "", "", "", "", // 3470
      "", "", "", "", "", "", "", "", "", "", // 3480
      "", "", "", "", "", "", "", "", "", "", // 3490
      "", // 3500
      "",
      "The backup needs administrator rights. Do you want to restart the program as administrator?",
      "",
      "",
      "",
      "",
      "The instance name entered is a reserved word and cannot be used.",
      "",
      "At most 10 records can be opened for editing at once.",
      "Add template", // 3510
      "Remove template",
      "",
      "",
      "",
      "",
      "(not selected)",
      "The backup could not be moved to the chosen location; it stays in the file {0}.\nDo you want to open the folder with the backup?",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3520
      "", // 3530
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Texts",
      "", // 3540
      "",
      "",
      "",
      "",
      "SMS Sender",
      "Enable SMS Sender",
      "SMS message settings",
      "SMS gateway:",
      "SMS sending",
      "Send together with the e-mail.", // 3550
      "Send an SMS when the order state changes to:",
      "Accepted by the merchant",
      "Cannot be executed",
      "Being processed",
      "Cancelled",
      "Shipped",
      "On the way",
      "An error occurred while reading the settings. Please fill in all settings manually.",
      "SMS Sender",
      "An SMS gateway must be selected.", // 3560
      "The SMS account name must be filled in.",
      "The SMS account password must be filled in.",
      "SMS message texts",
      "",
      "",
      "The program is not allowed to save the SQL Server setup. Do you want to restart it as administrator?",
      "The program is not allowed to save the SQL Server setup. Do you want to continue anyway?",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3570
      "", // 3580
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Contact address (purchase without registration)",
      "",
      "", // 3590
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Recipient account number",
      "Client account number", // 3600
      "Client account token",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 3610
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "The SQL Server Browser service could not be set to start automatically. Please set it manually.",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3620
      "", // 3630
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Contact address",
      "", // 3640
      "",
      "",
      "Additional variables",
      "Import data from an *.xml, *.csv or *.txt file",
      "Service ID",
      "",
      "",
      "",
      "",
      "", // 3650
      "",
      "",
      "Export log",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 3660
      "",
      "The account \"{0}\" has orders. What do you want to do with the account?",
      "Block access to the account (do not delete it)",
      "Delete the account with its orders",
      "Do nothing",
      "",
      "",
      "ComGate",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3670
      "", "", "", "", "", "", "", "", "", "", // 3680
      "", "", "", "", "", "", "", "", "", "", // 3690
      "", "", "", "", "", "", "", "", "", "", // 3700
      "", // 3710
      "",
      "Export customers",
      "Export orders",
      "Changes only",
      "All",
      "",
      "",
      "",
      "Select at least one item to export.",
      "", // 3720
      "",
      "",
      "",
      "Checking the SQL Server Browser service...",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3730
      "", // 3740
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Export settings",
      "", // 3750
      "Synchronise data from the server before the export",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 3760
      "Free shipping",
      "",
      "The link could not be opened. You can copy the address:",
      "",
      "Cannot write to the backup device: ",
      "The backup file cannot be moved: ",
      "Some configuration values were changed elsewhere while this form was being edited. The changes just made were not saved!",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3770
      "The data store is the database that holds all the shop's data.", // 3780
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3790
      "", "", "", "", "", "", "", "", "", "", // 3800
      "", "", "", "", "", "", "", "", "", "", // 3810
      "", "", "", "", "", "", "", "", "", "", // 3820
      "", "", "", "", "", "", "", "", "", "", // 3830
      "", // 3840
      "The licence {0} does not allow all the enabled payment methods.",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 3850
      "",
      "",
      "",
      "",
      "",
      "The data file is probably damaged.",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3860
      "", // 3870
      "",
      "",
      "",
      "",
      "",
      "",
      "Select at least two records for a mass replace.",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3880
      "EAN", // 3890
      "Catalogue number",
      "",
      "",
      "",
      "",
      "Free shipping for the whole order",
      "Forbidden product",
      "Excluded from XML feeds",
      "",
      "", // 3900
      "",
      "The space key changes the selected order's state to the next state. Do you want to use this function?",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", // 3910
      "",
      "",
      "",
      "",
      "Free payment by delivery method",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3920
      "", "", "", "", "", "", "", "", "", "", // 3930
      " Favourites", // 3940
      "Add to favourites",
      "Remove from favourites",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 3950
      "", "", "", "", "", "", "", "", "", "", // 3960
      "", "", "", "", "", "", "", "", "", "", // 3970
      "", "", "", "", "", "", "", "", "", "", // 3980
      "", "", "", "", "", "", "", "", "", "", // 3990
      "", "", "", "", "", "", "", "", "", "", // 4000
      "", "", "", "", "", "", "", "", "", "", // 4010
      "", // 4020
      "- since the last successful transfer:",
      "- since the date:",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4030
      "", "", "", "", "", "", "", "", "", "", // 4040
      "", // 4050
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Go to the customer account",
      "", "", "", "", "", "", "", "", "", "", // 4060
      "", "", "", "", "", "", "", "", "", "", // 4070
      "", "", "", "", "", "", "", "", "", "", // 4080
      "", "", "", "", "", "", "", "", "", "", // 4090
      "", "", "", "", "", "", "", "", "", "", // 4100
      "", "", "", "", "", "", "", "", "", "", // 4110
      "", "", "", "", "", "", "", "", "", "", // 4120
      "", "", "", "", "", "", "", "", "", "", // 4130
      "", "", "", "", "", "", "", "", "", "", // 4140
      "", "", "", "", "", "", "", "", "", "", // 4150
      "", "", "", "", "", "", "", "", "", "", // 4160
      "", "", "", "", "", "", "", "", "", "", // 4170
      "", "", "", "", "", "", "", "", "", "", // 4180
      "", "", "", "", "", "", "", "", "", "", // 4190
      "", "", "", "", "", "", "", "", "", "", // 4200
      "", "", "", "", "", "", "", "", "", "", // 4210
      "", "", "", "", "", "", "", "", "", "", // 4220
      "", "", "", "", "", "", "", "", "", "", // 4230
      "", "", "", "", "", "", "", "", "", "", // 4240
      "", "", "", "", "", "", "", "", "", "", // 4250
      "", "", "", "", "", "", "", "", "", "", // 4260
      "", "", "", "", "", "", "", "", "", "", // 4270
      "", "", "", "", "", "", "", "", "", "", // 4280
      "", "", "", "", "", "", "", "", "", "", // 4290
      "", "", "", "", "", "", "", "", "", "", // 4300
      "", "", "", "", "", "", "", "", "", "", // 4310
      "", "", "", "", "", "", "", "", "", "", // 4320
      "", "", "", "", "", "", "", "", "", "", // 4330
      "", "", "", "", "", "", "", "", "", "", // 4340
      "", "", "", "", "", "", "", "", "", "", // 4350
      "", "", "", "", "", "", "", "", "", "", // 4360
      "", "", "", "", "", "", "", "", "", "", // 4370
      "", "", "", "", "", "", "", "", "", "", // 4380
      "", "", "", "", "", "", "", "", "", "", // 4390
      "", "", "", "", "", "", "", "", "", "", // 4400
      "", "", "", "", "", "", "", "", "", "", // 4410
      "", "", "", "", "", "", "", "", "", "", // 4420
      "", // 4430
      "",
      "",
      "",
      "User flag",
      "Sale",
      "User data",
      "Product keys",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4440
      "", "", "", "", "", "", "", "", "", "", // 4450
      "", "", "", "", "", "", "", "", "", "", // 4460
      "", "", "", "", "", "", "", "", "", "", // 4470
      "", "", "", "", "", "", "", "", "", "", // 4480
      "", // 4490
      "",
      "",
      "",
      "",
      "Order from Heureka Cart",
      "Windows Installer 4.5 is needed to install SQL Server. Do you want to install it now?",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4500
      "", "", "", "", "", "", "", "", "", "", // 4510
      "", // 4520
      "",
      "Export",
      "Use the export log",
      "Do not use the export log",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4530
      "The page is filled in correctly", // 4540
      "Current page",
      "The page has errors: ",
      "The page has not been filled in yet",
      "The page is skipped",
      "",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4550
      "", "", "", "", "", "", "", "", "", "", // 4560
      "", "", "", "", "", "", "", "", "", "", // 4570
      "", "", "", "", "", "", "", "", "", "", // 4580
      "", "", "", "", "", "", "", "", "", "", // 4590
      "", "", "", "", "", "", "", "", "", "", // 4600
      "", "", "", "", "", "", "", "", "", "", // 4610
      "", "", "", "", "", "", "", "", "", "", // 4620
      "", "", "", "", "", "", "", "", "", "", // 4630
      "", // 4640
      "",
      "",
      "",
      "",
      "",
      "Import data from another e-shop...",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4650
      "", "", "", "", "", "", "", "", "", "", // 4660
      "", // 4670
      "Data connector conversion",
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Money Sx (S4/S5)",
      "", // 4680
      "",
      "",
      "",
      "",
      "",
      "",
      "",
      "Transfer already transferred orders (if they already exist in Money Sx, this has no effect!)",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4690
      "", "", "", "", "", "", "", "", "", "", // 4700
      "", "", "", "", "", "", "", "", "", "", // 4710
      "", "", "", "", "", "", "", "", "", "", // 4720
      "", "", "", "", "", "", "", "", "", "", // 4730
      "", // 4740
      "",
      "",
      "",
      "EET sales overview – simple",
      "EET sales overview – detailed",
      "Overview of EET sales sent",
      "EET receipts for the customer",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 4750
      "", "", "", "", "", "", "", "", "", "", // 4760
      "", "", "", "", "", "", "", "", "", "", // 4770
      "", "", "", "", "", "", "", "", "", "", // 4780
      "", "", "", "", "", "", "", "", "", "", // 4790
      "", "", "", "", "", "", "", "", "", "", // 4800
      "", "", "", "", "", "", "", "", "", "", // 4810
      "", "", "", "", "", "", "", "", "", "", // 4820
      "", "", "", "", "", "", "", "", "", "", // 4830
      "", "", "", "", "", "", "", "", "", "", // 4840
      "", "", "", "", "", "", "", "", "", "", // 4850
      "", "", "", "", "", "", "", "", "", "", // 4860
      "", "", "", "", "", "", "", "", "", "", // 4870
      "", "", "", "", "", "", "", "", "", "", // 4880
      "", "", "", "", "", "", "", "", "", "", // 4890
      "", "", "", "", "", "", "", "", "", "", // 4900
      "", "", "", "", "", "", "", "", "", "", // 4910
      "", "", "", "", "", "", "", "", "", "", // 4920
      "", "", "", "", "", "", "", "", "", "", // 4930
      "", "", "", "", "", "", "", "", "", "", // 4940
      "", "", "", "", "", "", "", "", "", "", // 4950
      "", "", "", "", "", "", "", "", "", "", // 4960
      "", "", "", "", "", "", "", "", "", "", // 4970
      "", "", "", "", "", "", "", "", "", "", // 4980
      "", "", "", "", "", "", "", "", "", "", // 4990
      "", "", "", "", "", "", "", "", "", "", // 5000
      "", "", "", "", "", "", "", "", "", "", // 5010
      "", "", "", "", "", "", "", "", "", "", // 5020
      "", "", "", "", "", "", "", "", "", "", // 5030
      "", "", "", "", "", "", "", "", "", "", // 5040
      "", "", "", "", "", "", "", "", "", "", // 5050
      "", "", "", "", "", "", "", "", "", "", // 5060
      "", "", "", "", "", "", "", "", "", "", // 5070
      "", "", "", "", "", "", "", "", "", "", // 5080
      "", "", "", "", "", "", "", "", "", "", // 5090
      "", "", "", "", "", "", "", "", "", "", // 5100
      "", "", "", "", "", "", "", "", "", "", // 5110
      "", "", "", "", "", "", "", "", "", "", // 5120
      "", "", "", "", "", "", "", "", "", "", // 5130
      "", "", "", "", "", "", "", "", "", "", // 5140
      "", // 5150
      "",
      "",
      "",
      "",
      "Log file path",
      "",
      "",
      "",
      "",
      "", "", "", "", "", "", "", "", "", "", // 5160
      "", "", "", "", "", "", "", "", "", "", // 5170
      "", "", "", "", "", "", "", "", "", "", // 5180
      "", "", "", "", "", "", "", "", "", "", // 5190
      "No records", // 5200
      "1 record",
      "{0} records",
      "{0} records",
      "({0} selected)",
      "Showing 1 record of {0}",
      "Showing {0} records of {1}",
      "Showing {0} records of {1}",
      "Interface language",
      "",
      "", "", "", "", "", "", "", "", "", "", // 5210
      "", "", "", "", "", "", "", "", "", "", // 5220
      "", "", "", "", "", "", "", "", "", "", // 5230
      "", "", "", "", "", "", "", "", "", "", // 5240
      "", "", "", "", "", "", "", "", "", "", // 5250
      "", "", "", "", "", "", "", "", "", "", // 5260
      "", "", "", "", "", "", "", "", "", "", // 5270
      "", "", "", "", "", "", "", "", "", "", // 5280
      "", "", "", "", "", "", "", "", "", "", // 5290
      "", "", "", "", "", "", "", "", "", "", // 5300
      "", "", "", "", "", "", "", "", "", "", // 5310
      "", "", "", "", "", "", "", "", "", "", // 5320
      "", "", "", "", "", "", "", "", "", "", // 5330
      "", "", "", "", "", "", "", "", "", "", // 5340
      "", "", "", "", "", "", "", "", "", "", // 5350
      "", "", "", "", "", "", "", "", "", "", // 5360
      "", "", "", "", "", "", "", "", "", "", // 5370
      "", "", "", "", "", "", "", "", "", "", // 5380
      "", "", "", "", "", "", "", "", "", "", // 5390
      "", "", "", "", "", "", "", "", "", "", // 5400
      "", "", "", "", "", "", "", "", "", "", // 5410
      "", "", "", "", "", "", "", "", "", "", // 5420
      "", "", "", "", "", "", "", "", "", "", // 5430
      "", "", "", "", "", "", "", "", "", "", // 5440
      "", "", "", "", "", "", "", "", "", "", // 5450
      "", "", "", "", "", "", "", "", "", "", // 5460
      "", "", "", "", "", "", "", "", "", "", // 5470
      "", "", "", "", "", "", "", "", "", "", // 5480
      "", "", "", "", "", "", "", "", "", "", // 5490
      "", "", "", "", "", "", "", "", "", "", // 5500
      "", "", "", "", "", "", "", "", "", "", // 5510
      "", "", "", "", "", "", "", "", "", "", // 5520
      "", "", "", "", "", "", "", "", "", "", // 5530
      "", "", "", "", "", "", "", "", "", "", // 5540
      "", "", "", "", "", "", "", "", "", "", // 5550
      "", "", "", "", "", "", "", "", "", "", // 5560
      "", "", "", "", "", "", "", "", "", "", // 5570
      "", "", "", "", "", "", "", "", "", "", // 5580
      "", "", "", "", "", "", "", "", "", "", // 5590
      "", "", "", "", "", "", "", "", "", "", // 5600
      "", "", "", "", "", "", "", "", "", "", // 5610
      "", "", "", "", "", "", "", "", "", "", // 5620
      "", "", "", "", "", "", "", "", "", "", // 5630
      "", "", "", "", "", "", "", "", "", "", // 5640
      "", "", "", "", "", "", "", "", "", "", // 5650
      "", "", "", "", "", "", "", "", "", "", // 5660
      "", "", "", "", "", "", "", "", "", "", // 5670
      "", "", "", "", "", "", "", "", "", "", // 5680
      "", "", "", "", "", "", "", "", "", "", // 5690
      "", "", "", "", "", "", "", "", "", "", // 5700
      "", "", "", "", "", "", "", "", "", "", // 5710
      "", "", "", "", "", "", "", "", "", "", // 5720
      "", "", "", "", "", "", "", "", "", "", // 5730
      "", "", "", "", "", "", "", "", "", "", // 5740
      "", "", "", "", "", "", "", "", "", "", // 5750
      "", "", "", "", "", "", "", "", "", "", // 5760
      "", "", "", "", "", "", "", "", "", "", // 5770
      "", "", "", "", "", "", "", "", "", "", // 5780
      "", "", "", "", "", "", "", "", "", "", // 5790
      "", "", "", "", "", "", "", "", "", "", // 5800
      "", "", "", "", "", "", "", "", "", "", // 5810
      "", "", "", "", "", "", "", "", "", "", // 5820
      "", "", "", "", "", "", "", "", "", "", // 5830
      "", "", "", "", "", "", "", "", "", "", // 5840
      "", "", "", "", "", "", "", "", "", "", // 5850
      "", "", "", "", "", "", "", "", "", "", // 5860
      "", "", "", "", "", "", "", "", "", "", // 5870
      "", "", "", "", "", "", "", "", "", "", // 5880
      "", "", "", "", "", "", "", "", "", "", // 5890
      "", "", "", "", "", "", "", "", "", "", // 5900
      "", "", "", "", "", "", "", "", "", "", // 5910
      "", "", "", "", "", "", "", "", "", "", // 5920
      "", "", "", "", "", "", "", "", "", "", // 5930
      "", "", "", "", "", "", "", "", "", "", // 5940
      "", "", "", "", "", "", "", "", "", "", // 5950
      "", "", "", "", "", "", "", "", "", "", // 5960
      "", "", "", "", "", "", "", "", "", "", // 5970
      "", "", "", "", "", "", "", "", "", "", // 5980
      "", "", "", "", "", "", "", "", "", "", // 5990
      "", // 6000
      "VAT rates",
      "VAT rate",
      "The VAT rate is already in use. Do you really want to delete it?",
      "",
      "",
      "",
      "",
      "",
      "",
      "Error", // 6010
      "The file {0} does not exist.",
      "The file {0} is being used by another program. Close it and try again.",
      "Column {0}",
      "Column change",
      "The field \"{0}\" must be bound to a column of the imported file.",
      "The file is too small; it contains no data.",
    };
  }
}
