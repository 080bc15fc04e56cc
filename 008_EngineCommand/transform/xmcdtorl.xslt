<?xml version="1.0" encoding="utf-8"?>
<!-- Worksheet to script: each region's math becomes an "insert" of its RL request, in order;
     the script ends by waiting for all values. A document that is one region's math (an ml
     element, or a ws:math holding one) becomes its RL request alone. ml:define, ml:eval and
     ml:apply become the s-expressions (define ...), (eval ...) and (op args...), as mcengtest's
     -mcr shows them; an element it does not translate becomes a call of the built-in error, so
     that region alone gets an error. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:ws="http://schemas.selnozo.com/worksheet30" xmlns:ml="http://schemas.selnozo.com/math30">
  <xsl:output method="text"/>
  <xsl:template match="/">
    <xsl:apply-templates select="ml:*|ws:math/ml:*"/>
    <xsl:if test="not(ml:*|ws:math/ml:*)">
      <xsl:for-each select="//ws:region/ws:math/ml:*">
        <xsl:text>insert </xsl:text>
        <xsl:apply-templates select="."/>
        <xsl:text>&#10;</xsl:text>
      </xsl:for-each>
      <xsl:text>wait all&#10;</xsl:text>
    </xsl:if>
  </xsl:template>
  <xsl:template match="ml:define">(define <xsl:apply-templates select="*[1]"/><xsl:text> </xsl:text><xsl:apply-templates select="*[2]"/>)</xsl:template>
  <!-- f(x, y) := ... defines a function: (define (f x y) ...). -->
  <xsl:template match="ml:function">(<xsl:apply-templates select="ml:id"/><xsl:for-each select="ml:boundVars/*"><xsl:text> </xsl:text><xsl:apply-templates select="."/></xsl:for-each>)</xsl:template>
  <!-- A stored result (ml:result) after the expression is left out. -->
  <xsl:template match="ml:eval">(eval <xsl:apply-templates select="*[1]"/>)</xsl:template>
  <!-- 002's pipe writes through an XmlTextWriter: < > & of operators and strings go out unescaped. -->
  <xsl:template match="ml:apply">
    <xsl:variable name="op"><xsl:apply-templates select="*[1]" mode="op"/></xsl:variable>
    <xsl:choose>
      <xsl:when test="$op = ''"><xsl:for-each select="*[1]"><xsl:call-template name="untranslated"/></xsl:for-each></xsl:when>
      <xsl:otherwise>(<xsl:value-of select="$op" disable-output-escaping="yes"/><xsl:for-each select="*[position() &gt; 1]"><xsl:text> </xsl:text><xsl:apply-templates select="."/></xsl:for-each>)</xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template match="ml:plus" mode="op">+</xsl:template>
  <xsl:template match="ml:minus|ml:neg" mode="op">-</xsl:template>
  <xsl:template match="ml:mult" mode="op">*</xsl:template>
  <xsl:template match="ml:div" mode="op">/</xsl:template>
  <xsl:template match="ml:pow" mode="op">^</xsl:template>
  <xsl:template match="ml:equal" mode="op">=</xsl:template>
  <xsl:template match="ml:lessThan" mode="op">&lt;</xsl:template>
  <xsl:template match="ml:greaterThan" mode="op">&gt;</xsl:template>
  <xsl:template match="ml:lessOrEqual" mode="op">&lt;=</xsl:template>
  <xsl:template match="ml:greaterOrEqual" mode="op">&gt;=</xsl:template>
  <!-- A call of a function by name: a built-in or one the worksheet defines. -->
  <xsl:template match="ml:id" mode="op"><xsl:value-of select="normalize-space(.)"/></xsl:template>
  <!-- Any other head is no operator: the apply is untranslated. -->
  <xsl:template match="*" mode="op"/>
  <xsl:template match="ml:id|ml:real"><xsl:value-of select="normalize-space(.)"/></xsl:template>
  <xsl:template match="ml:str">"<xsl:value-of select="." disable-output-escaping="yes"/>"</xsl:template>
  <xsl:template match="ml:parens"><xsl:apply-templates select="*[1]"/></xsl:template>
  <!-- The elements are stored column by column; op_matrix takes them row by row. -->
  <xsl:template match="ml:matrix">
    <xsl:variable name="r" select="@rows"/>
    <xsl:variable name="c" select="@cols"/>
    <xsl:text>(op_matrix </xsl:text><xsl:value-of select="concat($r, ' ', $c)"/>
    <xsl:for-each select="*">
      <xsl:sort select="((position() - 1) mod $r) * $c + floor((position() - 1) div $r)" data-type="number"/>
      <xsl:text> </xsl:text><xsl:apply-templates select="."/>
    </xsl:for-each>
    <xsl:text>)</xsl:text>
  </xsl:template>
  <xsl:template match="*" name="untranslated">(error "<xsl:value-of select="name()"/> is not translated")</xsl:template>
</xsl:stylesheet>
