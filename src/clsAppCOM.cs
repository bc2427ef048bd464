using ADODB;
using ValroVex;
using ValroVex.DB;
using ValroVex.EDM;
